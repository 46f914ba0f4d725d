/*
 * Stores a fixed set of on/off user settings through SaveManager under key strings that callers
 * assign, and pushes the audio settings to AudioManager. Every read and write goes through the
 * generic Load<T> and Save. These handle bool, float, int and string and raise PreferenceLoaded or
 * PreferenceSaved, while Delete raises PreferenceDeleted. The four key fields are shared static
 * state assigned through the *Key properties. Load() moves values from fixed legacy keys to those
 * keys, then writes the music, sound effect and voiceover values back so AudioManager's state
 * matches storage.
 */
using System;
using UnityEngine;

namespace TelraTia.Settings.Configurations
{
    public static class UserPreferences
    {
        #region Constants
        private const string DEBUG_TAG = "AppSettings";

        /// <summary>
        /// Fixed storage key for the advertisement flag; unlike the other settings its key cannot
        /// be reassigned from outside.
        /// </summary>
        private const string ADVERTISEMENT_PROMO_KEY = "AdvertisementPromoKey";
        #endregion

        #region EventHandlers
        /// <summary>
        /// Custom accessors forward subscriptions to the private delegate fields so the static
        /// methods below can raise the events; handlers receive the removed key.
        /// </summary>
        public static event Action<string> PreferenceDeleted
        {
            add { m_PreferenceDeleted += value; }
            remove { m_PreferenceDeleted -= value; }
        }

        /// <summary>
        /// Handlers get the key and the boxed value Load&lt;T&gt; is about to return, including the
        /// fallback value when T is an unsupported type.
        /// </summary>
        public static event Action<string, object> PreferenceLoaded
        {
            add { m_PreferenceLoaded += value; }
            remove { m_PreferenceLoaded -= value; }
        }

        /// <summary>
        /// Raised after each Save that passes the key and null checks, even when the value's type
        /// could not be written.
        /// </summary>
        public static event Action<string, object> PreferenceSaved
        {
            add { m_PreferenceSaved += value; }
            remove { m_PreferenceSaved -= value; }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Reads the promo key with true as the default, so the flag reads as enabled until
        /// something is saved under it.
        /// </summary>
        public static bool AdvertisementsEnabled
        {
            get { return AreAdvertisementsEnabled(); }
            set { SetAdvertisementsEnabled(value); }
        }

        /// <summary>
        /// Unlike the music, sound effect and voiceover properties, assigning this only stores the
        /// value and calls nothing else.
        /// </summary>
        public static bool MobileDataEnabled
        {
            get { return Load<bool>( m_MobileDataEnabledKey, Defaults.MOBILE_DATA_ENABLED ); }
            set { Save( m_MobileDataEnabledKey, value ); }
        }

        /// <summary>
        /// The getter reads storage on every access and the setter also applies the value to
        /// AudioManager, so assigning the property to itself re-syncs the mute state.
        /// </summary>
        public static bool MusicEnabled
        {
            get { return Load<bool>( m_MusicEnabledKey, Defaults.MUSIC_ENABLED ); }
            set { SetMusicEnabled( value ); }
        }

        public static bool SoundEffectsEnabled
        {
            get { return Load<bool>( m_SoundEffectsEnabledKey, Defaults.SOUND_EFFECTS_ENABLED ); }
            set { SetSoundEffectsEnabled( value ); }
        }

        public static bool VoiceoversEnabled
        {
            get { return Load<bool>( m_VoiceoversEnabledKey, Defaults.VOICEOVERS_ENABLED ); }
            set { SetVoiceoversEnabled( value ); }
        }

        /// <summary>
        /// Replacing a key redirects later reads and writes only; values already saved under the
        /// previous key stay there and are not copied.
        /// </summary>
        public static string MobileDataEnabledKey
        {
            get { return m_MobileDataEnabledKey; }
            set { m_MobileDataEnabledKey = value; }
        }

        public static string MusicEnabledKey
        {
            get { return m_MusicEnabledKey; }
            set { m_MusicEnabledKey = value; }
        }

        public static string SoundEffectsEnabledKey
        {
            get { return m_SoundEffectsEnabledKey; }
            set { m_SoundEffectsEnabledKey = value; }
        }

        public static string VoiceoversEnabledKey
        {
            get { return m_VoiceoversEnabledKey; }
            set { m_VoiceoversEnabledKey = value; }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Backing delegates for the public events; they are null while nobody is subscribed, which
        /// is why each raise is guarded.
        /// </summary>
        private static Action<string> m_PreferenceDeleted;
        private static Action<string, object> m_PreferenceLoaded;
        private static Action<string, object> m_PreferenceSaved;

        // All key values must be set before any I/O occurs.
        private static string m_MobileDataEnabledKey;
        private static string m_MusicEnabledKey;
        private static string m_SoundEffectsEnabledKey;
        private static string m_VoiceoversEnabledKey;
        #endregion

        #region Methods
        /// <summary>
        /// Calls SaveManager.Remove first and notifies subscribers only after it returns.
        /// </summary>
        public static void Delete( string key )
        {
            SaveManager.Instance.Remove( key );

            // Broadcast that a preference was deleted.
            if ( m_PreferenceDeleted != null )
            {
                m_PreferenceDeleted( key );
            }
        }

        /// <summary>
        /// Needs the key properties assigned first, because an empty target key makes TransferValue
        /// skip the move and makes Save reject the write. Legacy transfer runs first so the reads
        /// that follow see migrated values.
        /// </summary>
        public static void Load()
        {
            TransferLegacySettings();

            // Each line reads the stored value (or its default) and saves it back, which raises
            // PreferenceSaved and applies the mute or voiceover state; MobileData is migrated but
            // not reapplied.
            SetMusicEnabled( MusicEnabled );
            SetSoundEffectsEnabled( SoundEffectsEnabled );
            SetVoiceoversEnabled( VoiceoversEnabled );
        }

        /// <summary>
        /// Picks the SaveManager.Load overload from T. defaultValue must be null or a boxed value
        /// of exactly type T: Load&lt;float&gt;(key, 1) boxes an int and the (float) unboxing
        /// throws InvalidCastException. With null it uses default(T), so Load&lt;bool&gt;(key)
        /// falls back to false.
        /// </summary>
        public static T Load<T>( string key, object defaultValue = null )
        {
            object realDefaultValue = (defaultValue != null) ? defaultValue : default(T);
            object value = realDefaultValue;

            Type type = typeof( T );
            if ( type == typeof( bool ) )
            {
                value = SaveManager.Instance.Load( key, (bool)realDefaultValue );
            }
            else if ( type == typeof( float ) )
            {
                value = SaveManager.Instance.Load( key, (float)realDefaultValue );
            }
            else if ( type == typeof( int ) )
            {
                value = SaveManager.Instance.Load( key, (int)realDefaultValue );
            }
            else if ( type == typeof( string ) )
            {
                value = SaveManager.Instance.Load( key, (string)realDefaultValue );
            }
            else
            {
                // An unsupported T such as double is only logged; the fallback value is still
                // broadcast and returned instead of throwing.
                Debudge.LogErrorFormat( UserPreferences.DEBUG_TAG, "Unable to load object of type \"{0}\".", type.Name );
            }

            // Broadcast that a preference was loaded.
            if ( m_PreferenceLoaded != null )
            {
                m_PreferenceLoaded( key, value );
            }

            return (T)value;
        }

        /// <summary>
        /// Chooses the write by comparing the value's exact runtime type, so an enum, double or
        /// long falls to the error branch even though it could convert.
        /// </summary>
        public static void Save( string key, object value )
        {
            // Parameter validation.
            if ( String.IsNullOrEmpty( key ) )
            {
                // These early returns skip both the write and the PreferenceSaved event, so a
                // setter whose key property was never assigned only logs.
                Debudge.LogErrorFormat( UserPreferences.DEBUG_TAG, "Key is null or empty." );
                return;
            }
            if ( value == null )
            {
                Debudge.LogErrorFormat( UserPreferences.DEBUG_TAG, "Value for key \"{0}\" is null.", key );
                return;
            }

            if ( value != null )
            {
                Type type = value.GetType();
                if ( type == typeof( bool ) )
                {
                    SaveManager.Instance.Save( key, (bool)value );
                }
                else if ( type == typeof( float ) )
                {
                    SaveManager.Instance.Save( key, (float)value );
                }
                else if ( type == typeof( int ) )
                {
                    SaveManager.Instance.Save( key, (int)value );
                }
                else if ( type == typeof( string ) )
                {
                    SaveManager.Instance.Save( key, (string)value );
                }
                else
                {
                    // After this log execution continues, so PreferenceSaved is still raised with
                    // the value that was not written.
                    Debudge.LogErrorFormat( UserPreferences.DEBUG_TAG, "Unable to save object of type \"{0}\".", type.Name );
                }
            }

            // Broadcast that a preference was saved.
            if ( m_PreferenceSaved != null )
            {
                m_PreferenceSaved( key, value );
            }
        }

        private static bool AreAdvertisementsEnabled()
        {
            bool enabled = false;

            // Honor promo override.
            enabled = Load<bool>( ADVERTISEMENT_PROMO_KEY, true );

            return enabled;
        }

        private static void SetAdvertisementsEnabled( bool isEnabled )
        {
            Save( ADVERTISEMENT_PROMO_KEY, isEnabled );
        }

        /// <summary>
        /// Stores first, then passes the inverse to MuteMusic, so isEnabled false mutes music; the
        /// sound effect setter below follows the same pattern with MuteSFX.
        /// </summary>
        private static void SetMusicEnabled( bool isEnabled )
        {
            Save( m_MusicEnabledKey, isEnabled );
            AudioManager.Instance.MuteMusic( !isEnabled );
        }

        private static void SetSoundEffectsEnabled( bool isEnabled )
        {
            Save( m_SoundEffectsEnabledKey, isEnabled );
            AudioManager.Instance.MuteSFX( !isEnabled );
        }

        /// <summary>
        /// Unlike the mute setters, this passes the flag straight to EnableVO, and it logs a
        /// warning on every call, including the one made by Load().
        /// </summary>
        private static void SetVoiceoversEnabled( bool isEnabled )
        {
            Save( m_VoiceoversEnabledKey, isEnabled );
            AudioManager.Instance.EnableVO( isEnabled );
            Debudge.LogWarningFormat( DEBUG_TAG, "VOICEOVER is undefined." );
        }
        #endregion

        #region LegacyNested
        private static void TransferLegacySettings()
        {
            TransferValue<bool>( LegacyKeys.MOBILE_DATA_ENABLED, m_MobileDataEnabledKey, Defaults.MOBILE_DATA_ENABLED );
            TransferValue<bool>( LegacyKeys.MUSIC_ENABLED, m_MusicEnabledKey, Defaults.MUSIC_ENABLED );
            TransferValue<bool>( LegacyKeys.SOUND_EFFECTS_ENABLED, m_SoundEffectsEnabledKey, Defaults.SOUND_EFFECTS_ENABLED );
            TransferValue<bool>( LegacyKeys.VOICEOVERS_ENABLED, m_VoiceoversEnabledKey, Defaults.VOICEOVERS_ENABLED );
        }

        /// <summary>
        /// Moves a value only when the legacy key exists in PlayerPrefs and a destination key is
        /// set. The order is load, save, delete, so the legacy entry is removed only after the new
        /// value is written, and any later call finds no legacy key and does nothing.
        /// </summary>
        private static void TransferValue<T>( string fromKey, string toKey, object defaultValue )
        {
            if ( PlayerPrefs.HasKey( fromKey ) && !String.IsNullOrEmpty( toKey ) )
            {
                T value = Load<T>( fromKey, defaultValue );
                Save( toKey, value );
                Delete( fromKey );
            }
        }
        #endregion

        #region DefaultsNested
        /// <summary>
        /// Fallback values passed to Load&lt;bool&gt; when a key has never been written; the
        /// getters and the legacy transfer use the same values.
        /// </summary>
        private static class Defaults
        {
            #region Constants
            public const bool ADVERTISEMENTS_ENABLED = true;

            public const bool MOBILE_DATA_ENABLED = false;

            public const bool MUSIC_ENABLED = true;

            public const bool SOUND_EFFECTS_ENABLED = true;

            public const bool VOICEOVERS_ENABLED = true;
            #endregion
        }
        #endregion

        #region LegacyKeysNested

        /// <summary>
        /// Fixed source keys that TransferLegacySettings reads and then deletes once each value is
        /// copied.
        /// </summary>
        private static class LegacyKeys
        {
            #region Constants
            public const string ADVERTISEMENTS_ENABLED = "isAdvertisementEnabled";

            public const string MOBILE_DATA_ENABLED = "isCellDataEnabled";

            public const string MUSIC_ENABLED = "isMusicOn";

            public const string SOUND_EFFECTS_ENABLED = "isSFXOn";

            public const string VOICEOVERS_ENABLED = "isVOSFXOn";
            #endregion
        }
        #endregion
    }
}
