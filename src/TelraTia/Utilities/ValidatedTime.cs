/*
 * Keeps a UTC clock anchored to a reference instant plus the real time elapsed since then, and
 * re-anchors it whenever an internet time arrives that is later than the last saved server time.
 * The last server time and a counter of seconds since that response are saved through SaveManager
 * under encrypted keys. IsTrusted holds only while the clock is within the configured error margin
 * of the saved server time and the counter is below that margin in seconds. Refresh runs on
 * initialization, on resume from pause, when the internet becomes reachable, and from Update while
 * the clock is untrusted. TrustChanged is raised only when a received time flips trust.
 */
namespace TelraTia.Utilities
{
  using System;
  using Configurations;
  using UnityEngine;

  public class ValidatedTime : SingletonComponent<ValidatedTime>
  {
    /// <summary>
    /// Set in Initialize; while it is null, IsTrusted is always false and Update does nothing.
    /// </summary>
    private static ValidatedTimeConfiguration m_Configuration;
    /// <summary>
    /// Once true it is never reset here, so Refresh stops overwriting the server-derived anchor
    /// with device time.
    /// </summary>
    private static bool m_HasReceivedServerResponse = false;
    /// <summary>
    /// With m_ReferenceTimestamp forms the anchor: UtcTime is m_ReferenceTime plus the realtime
    /// elapsed since m_ReferenceTimestamp. For example, 12:00:00 anchored at realtime 100 reads
    /// 12:00:30 at realtime 130.
    /// </summary>
    private static DateTime m_ReferenceTime;
    private static float m_ReferenceTimestamp;

    private static readonly string DEBUG_TAG = typeof( ValidatedTime ).Name;

    /// <summary>
    /// The realtime at which Update next acts: 0, then each RefreshInterval after.
    /// </summary>
    private float m_NextRefreshTime;

    /// <summary>
    /// Backing delegate for TrustChanged; it is invoked only from OnInternetTimeReceived.
    /// </summary>
    private static event Action<bool> m_TrustChanged;

    #region Public Properties

    // Fires when we go from not valid to valid or vice versa
    public static event Action<bool> TrustChanged
    {
      add { m_TrustChanged += value; }
      remove { m_TrustChanged -= value; }
    }

    // If your time can't be verified then it may be inaccurate
    public static bool IsTrusted
    {
      get
      {
        // Both saved values are reloaded and parsed on every read.
        return IsClientTimeTrusted( UtcTime, UtcServerTime, SecondsSinceServerResponse, m_Configuration );
      }
    }

    // Current local/device date and time
    public static DateTime LocalTime
    {
      get
      {
        return UtcTime.ToLocalTime();
      }
    }

    // Current UTC date and time
    public static DateTime UtcTime
    {
      get
      {
        float timeDiff = Time.realtimeSinceStartup - m_ReferenceTimestamp;
        return m_ReferenceTime.AddSeconds( timeDiff );
      }
      set
      {
        // Setting re-anchors, so the clock continues from this value.
        m_ReferenceTime = value;
        m_ReferenceTimestamp = Time.realtimeSinceStartup;
      }
    }

    #endregion

    #region Private Properties

    private static int SecondsSinceServerResponse
    {
      // Returns 0 when SaveManager is absent or the stored text does not parse as an int.
      get { return Load( SaveManagerKeys.SECONDS_SINCE_SERVER_RESPONSE, int.Parse ); }
      set { Save( SaveManagerKeys.SECONDS_SINCE_SERVER_RESPONSE, value ); }
    }

    private static DateTime UtcServerTime
    {
      // Returns DateTime.MinValue when SaveManager is absent or parsing fails, so any received
      // time then passes the later-than check.
      get { return Load( SaveManagerKeys.UTC_SERVER_TIME, DateTime.Parse ); }
      set { Save( SaveManagerKeys.UTC_SERVER_TIME, value ); }
    }

    #endregion

    #region Public Methods

    public override string ToString()
    {
      return string.Format( "IsTrusted=\"{0}\", LocalTime=\"{1}\", UtcTime=\"{2}\"", IsTrusted, LocalTime, UtcTime );
    }

    #endregion

    #region MonoBehaviour

    private void OnApplicationPause( bool isPaused )
    {
      if ( false == isPaused )
      {
        Refresh();
      }
    }

    private void OnDisable()
    {
      // Checks IsInstanceNull before touching Instance; OnEnable has no such check.
      if ( false == RenmeRio.IsInstanceNull )
      {
        RenmeRio.Instance.UnRegisterCallback( OnInternetStatusChanged );
      }
    }

    private void OnEnable()
    {
      RenmeRio.Instance.RegisterCallback( OnInternetStatusChanged );
    }

    private void Update()
    {
      if ( null != m_Configuration )
      {
        var refreshInterval = m_Configuration.RefreshInterval;
        // With RefreshInterval 300, this passes once as the realtime reaches 0, 300, 600 and so
        // on; a zero interval passes on every frame.
        if ( Time.realtimeSinceStartup >= m_NextRefreshTime )
        {
          m_NextRefreshTime += refreshInterval;
          // Advances the counter by the interval; a zero interval adds nothing.
          SecondsSinceServerResponse += refreshInterval;

          if ( false == IsTrusted )
          {
            Refresh();
          }
        }
      }
    }

    #endregion

    #region SingletonComponent

    protected override void Initialize()
    {
      base.Initialize();

      m_Configuration = DynamicConfiguration.Create<ValidatedTimeConfiguration>();

      // Keys are marked for encryption before Refresh can save to them.
      EncryptKey( SaveManagerKeys.SECONDS_SINCE_SERVER_RESPONSE );
      EncryptKey( SaveManagerKeys.UTC_SERVER_TIME );

      Refresh();
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Symmetric difference within the margin, true when equal. Example: 12:00 and 17:00 with a
    /// 6-hour margin gives true.
    /// </summary>
    private static bool ApproximatelyEquals( DateTime a, DateTime b, TimeSpan margin )
    {
      var isApproximatelyEqual = true;

      if ( a > b )
      {
        isApproximatelyEqual = a - b <= margin;
      }
      else if ( a < b )
      {
        isApproximatelyEqual = b - a <= margin;
      }

      return isApproximatelyEqual;
    }

    private static void EncryptKey( string key )
    {
      if ( false == SaveManager.IsInstanceNull )
      {
        SaveManager.Instance.AddEncryptedKey( key );
      }
    }

    [RuntimeInitializeOnLoadMethod( RuntimeInitializeLoadType.AfterSceneLoad )]
    private static void InitializeOnLoad()
    {
      ValidatedTime.PrewarmInstance();
    }

    /// <summary>
    /// The drift is compared in seconds; with the default 6-hour margin it must stay below 21600.
    /// </summary>
    private static bool IsClientTimeTrusted( DateTime clientTime, DateTime serverTime, float drift, ValidatedTimeConfiguration configuration )
    {
      var isTrusted = false;

      if ( null != configuration )
      {
        var errorMargin = configuration.ErrorMargin;
        isTrusted = ApproximatelyEquals( clientTime, serverTime, errorMargin ) && drift < errorMargin.TotalSeconds;
      }

      return isTrusted;
    }

    private static bool IsInternetReachable()
    {
      var isReachable = true;

      isReachable = RenmeRio.Instance.IsInternetReachable;
      
      return isReachable;
    }

    /// <summary>
    /// The default's string form is passed as SaveManager's fallback, and any parser exception
    /// returns the default.
    /// </summary>
    private static T Load<T>( string key, Func<string, T> parser, T defaultValue = default( T ) )
    {
      var value = defaultValue;

      if ( false == SaveManager.IsInstanceNull )
      {
        var decayed = SaveManager.Instance.Load( key, value.ToString() );

        try
        {
          value = parser.Invoke( decayed );
        }
        catch
        {
          value = defaultValue;
        }
      }

      return value;
    }

    private static void OnInternetStatusChanged( bool isReachable )
    {
      if ( isReachable )
      {
        Refresh();
      }
    }

    private static void OnInternetTimeReceived( DateTime time )
    {
      Debudge.LogFormat( DEBUG_TAG, "NTP Time Received: {0}", time );

      // Equal or earlier times are ignored, so saved server time only moves forward.
      if ( time > UtcServerTime )
      {
        // Trust is captured before the saves below change its inputs, so the comparison sees the
        // flip.
        var wasTrusted = IsTrusted;

        m_HasReceivedServerResponse = true;

        SecondsSinceServerResponse = 0;
        UtcServerTime = time;
        UtcTime = time;

        if ( null != m_TrustChanged )
        {
          var isTrusted = IsTrusted;
          if ( isTrusted != wasTrusted )
          {
            m_TrustChanged( isTrusted );
          }
        }
      }
    }

    private static void Refresh()
    {
      // Before any server response, each refresh re-anchors to the device UTC clock.
      if ( false == m_HasReceivedServerResponse )
      {
        UtcTime = DateTime.UtcNow;
      }

      if ( IsInternetReachable() )
      {
        // Always update regardless of whether we're trusted or not
        NTPTime.RequestInternetTime( OnInternetTimeReceived );
      }
    }

    private static void Save( string key, object value )
    {
      if ( false == SaveManager.IsInstanceNull )
      {
        SaveManager.Instance.SaveThreadSafe( key, value.ToString() );
      }
    }

    #endregion

    #region SaveManagerKeys

    private static class SaveManagerKeys
    {
      /// <summary>
      /// Keys are prefixed with the full type name so they cannot collide with other SaveManager
      /// keys.
      /// </summary>
      private static readonly string PREFIX = string.Format("{0}.", typeof( ValidatedTime ).FullName);

      // Keys
      public static readonly string SECONDS_SINCE_SERVER_RESPONSE = PREFIX + "SecondsSinceServerResponse";
      public static readonly string UTC_SERVER_TIME               = PREFIX + "UtcServerTime";
    }

    #endregion
  }
}
