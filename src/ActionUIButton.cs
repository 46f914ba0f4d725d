/*
 * After the base button handling, fires the flow action named by m_ActionKey with additive scene
 * loading, if a key is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class ActionUIButton : UIButton
{
    public override void OnButtonFire()
    {
        base.OnButtonFire();

        if (!String.IsNullOrEmpty(m_ActionKey))
        {
            FlowManager.Instance.TriggerAction(m_ActionKey, null, null, LoadSceneMode.Additive);
        }
    }
}
