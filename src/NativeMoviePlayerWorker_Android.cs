/*
 * Mirrors full-screen movie playback settings in static fields and forwards each change to a
 * single native Android MoviePlayerController through JNI. Every boolean option is sent through
 * one SetBooleanVariable call that takes an integer option id from the private enum plus the new
 * value, while the skip delay goes through its own call. Scale type is only cached, and Play
 * pushes it to the native side just before starting an asset. All members are static and share the
 * one Java object, so settings persist between plays.
 */
using UnityEngine;

public class NativeMoviePlayerWorker_Android
{
    /// <summary>
    /// The native side receives only the cast integer, so these explicit values are the contract:
    /// renumbering or reordering a member changes which native option every setter below changes.
    /// </summary>
    private enum MoviePlayerVariables
    {
        SkipEnabled = 0,
        SkipToggleEnabled = 1,
        SkipVisible = 2,
        SkipOnException = 3,
        UseFullscreenTransparentSkipButton = 4,
        ActionEnabled = 5,
        ActionToggleEnabled = 6,
        ActionVisible = 7,
        NativeControlsEnabled = 8,
        NativeControlsToggleEnabled = 9,
        NativeControlsVisible = 10,
        LoadFromDocuments = 11,
        UseSeparateAudioFile = 12,
        UseSkipButton = 13
    }

   
    /// <summary>
    /// The getters return these cached values and never query the native player. The defaults here
    /// are not sent to it until the matching setter is called, so the native defaults apply until
    /// then.
    /// </summary>
    private static bool m_UseActionButton = false;
    private static bool m_ShowActionButtonAtStart = false;
    private static bool m_IsActionButtonAlwaysVisible = false;
    private static bool m_UseNativeControls = false;
    private static bool m_ShowNativeControlsAtStart = false;
    private static bool m_CanSkip = true;
    private static bool m_UseSkipButton = true;
    private static bool m_ShowSkipButtonAtStart = false;
    private static bool m_IsSkipButtonAlwaysVisible = false;
    private static bool m_UseFullScreenTransparentSkipButton = false;
    private static bool m_ShowWatermark = false;
    private static bool m_LoadFromDocumentsDirectory = false;
    private static bool m_UseSeparateAudioFile = true;
    private static bool m_AreNativeControlsAlwaysVisible = false;
    private static float m_SkipDelay = 0f;
    static NativeMoviePlayer.eScaleType m_ScaleType = NativeMoviePlayer.eScaleType.NONE;
    
    /// <summary>
    /// Built by the static initializer the first time this class is touched. Every call in this
    /// class targets this one Java instance, so the settings persist on it between plays.
    /// </summary>
    private static AndroidJavaObject m_MoviePlayer = new AndroidJavaObject("com.NativeMoviePlayer.MoviePlayerController");



    public static float Alpha
    {
        get { return 0.0f; }
        set { return; }
    }

    public static float Duration
    {
        get { return 0.0f; }
    }

    public static float PlaybackTime
    {
        get { return 0.0f; }
    }

    public static Vector2 Resolution
    {
        get { return Vector2.zero; }
    }

    public static bool CanSkip
    {
        get { return m_CanSkip; }
        // CanSkip maps to the SkipEnabled id, not to the UseSkipButton id used by the next
        // property.
        set { m_CanSkip = value; m_MoviePlayer.Call("SetBooleanVariable", (int)MoviePlayerVariables.SkipEnabled, value); }
    }

    public static bool UseSkipButton
    {
        get { return m_UseSkipButton; }
        set 
        { 
            m_UseSkipButton = value;
            m_MoviePlayer.Call("SetBooleanVariable", (int)MoviePlayerVariables.UseSkipButton, value);
        }
    }



    public static bool ShowSkipButtonAtStart
    {
        get { return m_ShowSkipButtonAtStart; }
        set 
        { 
            m_ShowSkipButtonAtStart = value;
            // The visible-at-start flag is sent as SkipToggleEnabled, and the always-visible flag
            // below as SkipVisible, as for the action button and the native controls.
            m_MoviePlayer.Call("SetBooleanVariable", (int)MoviePlayerVariables.SkipToggleEnabled, value);
        }
    }

    public static bool IsSkipButtonAlwaysVisible
    {
        get { return m_IsSkipButtonAlwaysVisible; }
        set 
        { 
            m_IsSkipButtonAlwaysVisible = value;
            m_MoviePlayer.Call("SetBooleanVariable", (int)MoviePlayerVariables.SkipVisible, value);
        }
    }

    public static bool UseActionButton
    {
        get { return m_UseActionButton; }
        set 
        { 
            m_UseActionButton = value;
            m_MoviePlayer.Call("SetBooleanVariable", (int)MoviePlayerVariables.ActionEnabled, value);
        }
    }

    public static bool ShowActionButtonAtStart
    {
        get { return m_ShowActionButtonAtStart; }
        set 
        { 
            m_ShowActionButtonAtStart = value; 
            m_MoviePlayer.Call("SetBooleanVariable", (int)MoviePlayerVariables.ActionToggleEnabled, value); 
        }
    }

    public static bool IsActionButtonAlwaysVisible
    {
        get { return m_IsActionButtonAlwaysVisible; }
        set 
        { 
            m_IsActionButtonAlwaysVisible = value;
            m_MoviePlayer.Call("SetBooleanVariable", (int)MoviePlayerVariables.ActionVisible, value); 
        }
    }

    public static bool UseNativeControls
    {
        get { return m_UseNativeControls; }
        set 
        { 
            m_UseNativeControls = value;
            m_MoviePlayer.Call("SetBooleanVariable", (int)MoviePlayerVariables.NativeControlsEnabled, value);
        }
    }

    public static bool ShowNativeControlsAtStart
    {
        get { return m_ShowNativeControlsAtStart; }
        set 
        { 
            m_ShowNativeControlsAtStart = value;
            m_MoviePlayer.Call("SetBooleanVariable", (int)MoviePlayerVariables.NativeControlsToggleEnabled, value);
        }
    }

    public static bool AreNativeControlsAlwaysVisible
    {
        get { return m_AreNativeControlsAlwaysVisible; }
        set 
        { 
            m_AreNativeControlsAlwaysVisible = value;
            m_MoviePlayer.Call("SetBooleanVariable", (int)MoviePlayerVariables.NativeControlsVisible, value);
        }
    }

    public static bool UseFullScreenTransparentSkipButton
    {
        get { return m_UseFullScreenTransparentSkipButton; }
        set 
        {
            m_UseFullScreenTransparentSkipButton = value;
            m_MoviePlayer.Call("SetBooleanVariable", (int)MoviePlayerVariables.UseFullscreenTransparentSkipButton, value);
        }
    }

    public static bool ShowWatermark
    {
        get { return m_ShowWatermark; }
        set { SetShowWatermark(value); }
    }

    public static bool LoadFromDocumentsDirectory
    {
        get { return m_LoadFromDocumentsDirectory; }
        set 
        { 
            m_LoadFromDocumentsDirectory = value;
            m_MoviePlayer.Call("SetBooleanVariable", (int)MoviePlayerVariables.LoadFromDocuments, value);
        }
    }

	public static bool UseSeparateAudioFile {
		get { return m_UseSeparateAudioFile; }
        set 
        { 
            m_UseSeparateAudioFile = value;
            m_MoviePlayer.Call("SetBooleanVariable", (int)MoviePlayerVariables.UseSeparateAudioFile, value);
        }
	}

    public static float SkipDelay
    {
        get { return m_SkipDelay; }
        set  	
        { 
            m_SkipDelay = value;
            // The native side takes whole milliseconds, and the cast truncates toward zero. For
            // example, 1.5 s is sent as 1500, 0.0004 s as 0 and -0.5 s as -500. The float in
            // m_SkipDelay keeps the unrounded value.
            m_MoviePlayer.Call("SetDelayValue", (int)(value*1000));
        }
    }

    public static NativeMoviePlayer.eScaleType ScaleType
    {
        get{ return m_ScaleType; }
        // Setting this only updates the cache through SetScaleType. The native player receives it
        // later from Play.
        set{ SetScaleType(value); }
    }

    

    
    public static void Close()
    {
        
    }

    
    public static void Play(string videoPath, string audioPath, string unityObjectName)
    {	
        // The name is set before the play call, so the native player already holds it when
        // playback starts.
        m_MoviePlayer.Call("SetUnityObjectName", unityObjectName);
        // The enum's numeric value is sent, so NativeMoviePlayer.eScaleType and the native scale
        // codes must stay aligned. It is re-sent on every Play, so a change made between plays
        // takes effect on the next one.
        m_MoviePlayer.Call("SetScale", (int)m_ScaleType);
        // Both paths go to the native player unchanged, and this method does not check them first.
        // Callers can use AssetExists to test a path beforehand.
        m_MoviePlayer.Call("PlayFromAsset", videoPath, audioPath);
    }

    public static void PlayURL(string url, string unityObjectName)
    {
        m_MoviePlayer.Call("SetUnityObjectName", unityObjectName);
        // Only the object name and the address are sent here. Scale and the option flags are
        // whatever the native player last received.
        m_MoviePlayer.Call("PlayURL", url);
    }

    public static void SetScaleType( NativeMoviePlayer.eScaleType scaleType )
    {
        m_ScaleType = scaleType;
    }

    public static void Resize()
    {

    }

    public static void Resume()
    {
        
    }
    
    public static void Pause()
    {
        
    }

    public static bool AssetExists(string path)
    {
        // Call<bool> returns the boolean result of the native AssetExists method for this path.
        return m_MoviePlayer.Call<bool>("AssetExists", path);
    }

    public static void SetShowWatermark( bool showWatermark )
    {
        m_ShowWatermark = showWatermark;
        Debug.Log("NativeMoviePlayerWorker_Android: SetShowWatermark is not implmented!");
    }

}
