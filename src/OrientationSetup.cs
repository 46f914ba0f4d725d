using UnityEngine;
using System.Collections;

public class OrientationSetup : MonoBehaviour
{
    public enum Orientation
    {
        LandscapeBoth = 0,
        PortraitBoth = 1,
        All = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        Portrait = 5,
        PortraitUpsideDown = 6,
    }

    public Orientation m_AllowedOrientation;


    public static ScreenOrientation GetScreenOrientation()
    {
        ScreenOrientation orientation = Screen.orientation;

        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaClass orrientation = new AndroidJavaClass("com.Core.OrientationInfo"))
        {
            orientation = (ScreenOrientation)orrientation.CallStatic<int>("GetScreenOrientation",activity);
        }
        return orientation;
    }

    void Awake()
    {
        UpdateOrientation();
    }

    public void SetAllowedOrientation(Orientation allowedOrientation)
    {
        m_AllowedOrientation = allowedOrientation;
        UpdateOrientation();
    }

    public void UpdateOrientation()
    {
        StopCoroutine("AutoRotateTimeout");
        Screen.orientation = ScreenOrientation.AutoRotation;
        Screen.autorotateToLandscapeLeft = (m_AllowedOrientation == Orientation.LandscapeBoth || m_AllowedOrientation == Orientation.LandscapeLeft || m_AllowedOrientation == Orientation.All);
        Screen.autorotateToLandscapeRight = (m_AllowedOrientation == Orientation.LandscapeBoth || m_AllowedOrientation == Orientation.LandscapeRight || m_AllowedOrientation == Orientation.All);
        Screen.autorotateToPortrait = m_AllowedOrientation == Orientation.PortraitBoth || m_AllowedOrientation == Orientation.Portrait || m_AllowedOrientation == Orientation.All;
        Screen.autorotateToPortraitUpsideDown = m_AllowedOrientation == Orientation.PortraitBoth || m_AllowedOrientation == Orientation.PortraitUpsideDown || m_AllowedOrientation == Orientation.All;

        switch (m_AllowedOrientation)
        {
            case OrientationSetup.Orientation.LandscapeBoth:

                if (Screen.orientation != ScreenOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeRight)
                {
                    if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
                    {
                        Screen.orientation = ScreenOrientation.LandscapeLeft;
                    }
                    else if (Input.deviceOrientation == DeviceOrientation.LandscapeRight)
                    {
                        Screen.orientation = ScreenOrientation.LandscapeRight;
                    }
                    else {
                        Screen.orientation = ScreenOrientation.LandscapeLeft;
                    }

                }
                break;

            case OrientationSetup.Orientation.LandscapeLeft:
                #if !UNITY_IOS
                if (Screen.orientation != ScreenOrientation.LandscapeLeft)
                {
                    Screen.orientation = ScreenOrientation.LandscapeLeft;
                }
                #endif
                break;

            case OrientationSetup.Orientation.LandscapeRight:
                if (Screen.orientation != ScreenOrientation.LandscapeRight)
                {
                    Screen.orientation = ScreenOrientation.LandscapeRight;
                }
                break;

            case OrientationSetup.Orientation.PortraitBoth:
                if (Screen.orientation != ScreenOrientation.Portrait && Screen.orientation != ScreenOrientation.PortraitUpsideDown)
                {
                    if (Input.deviceOrientation == DeviceOrientation.Portrait)
                    {
                        Screen.orientation = ScreenOrientation.Portrait;
                    }
                    else if (Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown )
                    {
                        Screen.orientation = ScreenOrientation.PortraitUpsideDown;
                    }
                    else {
                        Screen.orientation = ScreenOrientation.Portrait;
                    }
                }
                break;

            case OrientationSetup.Orientation.Portrait:
                if (Screen.orientation != ScreenOrientation.Portrait)
                {
                    Screen.orientation = ScreenOrientation.Portrait;
                }
                break;


            case OrientationSetup.Orientation.PortraitUpsideDown:
                if (Screen.orientation != ScreenOrientation.PortraitUpsideDown)
                {
                    Screen.orientation = ScreenOrientation.PortraitUpsideDown;
                }
                break;
        }
        StartCoroutine("AutoRotateTimeout");
    }

    private IEnumerator AutoRotateTimeout()
    {
        yield return new WaitForSeconds(2.0f);
        Screen.orientation = ScreenOrientation.AutoRotation;
    }
}
