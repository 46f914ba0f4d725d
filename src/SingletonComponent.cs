/*
 * Ties Initialize to Unity's Awake and Clear to OnDestroy, which runs after the base class's own
 * destroy handling.
 */
using UnityEngine;

public abstract class SingletonComponent : SubjectObserver
{
    protected abstract void Initialize();
    public abstract void Clear();

    protected virtual void Awake()
    {
        this.Initialize();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        this.Clear();
    }
}
