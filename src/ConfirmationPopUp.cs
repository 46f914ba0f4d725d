using UnityEngine;
using UnityEngine.UI;
using System;

public class ConfirmationPopUp : Observer
{
    //Buttons IDs
    public enum ButtonIDs
    {
        Accept = 0,
        Retry
    };

    protected override void Start()
    {
        base.Start();
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();

        m_PhotoModule = null;
    }

    //Need to override this function to make a set active switch compatible with Pre IOS 4.3
    public virtual void ShowConfirmationPopUp(bool state)
    {
        GameObjectPre4Support.SetActivePre4(gameObject, state);
    }

    public override void OnNotify(ISubject aSubject, System.Object aArgs)
    {
        //Check if observer is registered from button
        if (aSubject as UIButton)
        {
            ButtonComponent.ButtonState eButtonState = (ButtonComponent.ButtonState)aArgs;
            if (eButtonState == ButtonComponent.ButtonState.ButtonFire)
            {
                switch ((aSubject as UIButton).m_UIButtonID)
                {
                    case (int)ButtonIDs.Accept:
                        Accept();
                        break;
                    case (int)ButtonIDs.Retry:
                        Retry();
                        break;
                }
            }
        }
    }

    //Call accept through the photo module
    private void Accept()
    {
        ShowConfirmationPopUp(false);
        if (m_PhotoModule)
        {
            m_PhotoModule.AcceptPicture();
        }
    }

    //Call retry through the photo module
    private void Retry()
    {
        ShowConfirmationPopUp(false);
        if (m_PhotoModule)
        {
            m_PhotoModule.RetryPicture();
        }
    }

    //Assembled Variables
    public PhotoModule m_PhotoModule;
};
