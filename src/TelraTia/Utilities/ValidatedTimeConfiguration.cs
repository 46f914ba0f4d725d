/*
 * Holds the two tuning values for the validated clock, an error margin and a refresh interval in
 * seconds, starting from defaults and replacing them from a JSON file read under the key
 * ValidatedTime.
 */
namespace TelraTia.Utilities
{
  using System;
  using System.Collections;
  using TelraTia.Configurations;
  using TelraTia.JsonUtilities;

  public class ValidatedTimeConfiguration : SwrveDynamicConfiguration
  {
    private const string CONFIG_FILENAME = "ValidatedTime";

    /// <summary>
    /// Defaults to 6 hours until a JSON file supplies ErrorMargin.
    /// </summary>
    private TimeSpan m_ErrorMargin      = Defaults.ERROR_MARGIN;
    public  int      m_RefreshInterval  = Defaults.REFRESH_INTERVAL;

    #region Public Properties

    public TimeSpan ErrorMargin
    {
      get { return m_ErrorMargin; }
    }

    public int RefreshInterval
    {
      get { return m_RefreshInterval; }
    }

    #endregion

    #region DynamicConfiguration

    protected override string Key
    {
      get { return CONFIG_FILENAME; }
    }

    protected override void LoadFromJsonFile( JSONFile jsonFile )
    {
      if ( null != jsonFile )
      {
        var values = jsonFile.Values;

        if ( null != values )
        {
          var errorMargin = values.GetValue<Hashtable>( "ErrorMargin" );
          // An absent ErrorMargin table leaves the 6-hour default.
          m_ErrorMargin     = ToTimeSpan( errorMargin, Defaults.ERROR_MARGIN );

          m_RefreshInterval = values.GetValue<int>( "RefreshInterval", Defaults.REFRESH_INTERVAL );
        }
      }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Builds a span from optional Days, Hours, Minutes and Seconds entries, each defaulting to 0.
    /// Example: {"Hours":2,"Minutes":30} gives 2:30:00; a null table gives defaultValue.
    /// </summary>
    private static TimeSpan ToTimeSpan( Hashtable hashtable, TimeSpan defaultValue = new TimeSpan() )
    {
      var timeSpan = defaultValue;

      if ( null != hashtable )
      {
        var days    = hashtable.GetValue<int>( "Days", 0 );
        var hours   = hashtable.GetValue<int>( "Hours", 0 );
        var minutes = hashtable.GetValue<int>( "Minutes", 0 );
        var seconds = hashtable.GetValue<int>( "Seconds", 0 );
        timeSpan = new TimeSpan( days, hours, minutes, seconds );
      }

      return timeSpan;
    }

    #endregion

    #region Defaults

    private static class Defaults
    {
      public static readonly TimeSpan ERROR_MARGIN    = new TimeSpan( 6, 0, 0 );
      /// <summary>
      /// Used as a modulo divisor and as a counter step by ValidatedTime.
      /// </summary>
      public static readonly int      REFRESH_INTERVAL  = 300; // 5 minutes expressed in seconds
    }

    #endregion

    #region Keys

    private static class Keys
    {
      public const string ERROR_MARGIN    = "ErrorMargin";
      public const string REFRESH_INTERVAL = "RefreshInterval";
    }

    #endregion
  }
}
