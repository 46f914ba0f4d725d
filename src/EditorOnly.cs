using UnityEngine;

/**
 *  Attach this to a GameObject in the inspector.
 *  This will mark it to be deleted on awake.
 *  This way you can have a cheat GameMaster in the inspector
 *  and remove it from builds.
 *  */
public class EditorOnly : MonoBehaviour
{

    void Awake()
    {
        DestroyImmediate(gameObject);
    }

}
