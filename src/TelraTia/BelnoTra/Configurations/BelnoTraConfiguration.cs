/*
 * Dynamic configuration asset that reads a ButtonEffects section from a JSON file and exposes it
 * as a map from config ID to ButtonEffectsSettings. LoadFromJsonFile hands the top-level table to
 * LoadSection. LoadSection looks up the section key and passes its table to
 * LoadButtonEffectsSection, which rebuilds the map. Key supplies the file name to the base class.
 */
using TelraTia.BelnoTra.ButtonEffects.JSON;
using TelraTia.Configurations;
using TelraTia.JsonUtilities;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TelraTia.BelnoTra.Configurations {
    [CreateAssetMenu(fileName = "BelnoTraConfiguration", menuName = "ScriptableObjects/BelnoTra/BelnoTraConfiguration")]
    public class BelnoTraConfiguration : SwrveDynamicConfiguration {

        #region Constants

        private const string CONFIG_FILENAME = "BelnoTra";

        #endregion

        #region Structures

        private static class Defaults {
            public static readonly Dictionary<string, ButtonEffectsSettings> BUTTON_EFFECTS = new Dictionary<string, ButtonEffectsSettings>();
        }

        private static class Keys {
            public const string BUTTON_EFFECTS = "ButtonEffects";
        }

        #endregion

        #region Properties

        /// <summary>
        /// Starts as a copy of the empty defaults. The property hands out this same mutable
        /// dictionary, so holders of it see the contents change on reload.
        /// </summary>
        private IDictionary<string, ButtonEffectsSettings> m_ButtonEffectsSettings = new Dictionary<string, ButtonEffectsSettings>(Defaults.BUTTON_EFFECTS);

        #endregion


        #region Accessors

        public IDictionary<string, ButtonEffectsSettings> ButtonEffectsSettings {
            get { return m_ButtonEffectsSettings; }
        }

        protected override string Key {
            get { return CONFIG_FILENAME; }
        }

        #endregion


        #region Overrides

        // Parses the file's JSON into key/value pairs initializing the configuration's properties.
        protected override void LoadFromJsonFile(JSONFile jsonFile) {
            if (jsonFile != null) {
                var configEntries = jsonFile.Values;

                LoadSection(configEntries, Keys.BUTTON_EFFECTS, LoadButtonEffectsSection);
            }
        }

        #endregion

        #region Methods

        private static void LoadSection(Hashtable configEntries, string rootKey, Action<Hashtable> handler) {
            if (configEntries != null) {
                // When the section key is missing the handler is not called, and previously loaded
                // settings stay in place.
                if (configEntries.ContainsKey(rootKey)) {
                    // A value that is not a table becomes null, which LoadButtonEffectsSection
                    // treats as an empty section.
                    var entries = configEntries[rootKey] as Hashtable;

                    if (handler != null) {
                        handler(entries);
                    }
                }
            }
        }

        private void LoadButtonEffectsSection(Hashtable configEntries) {
            // Clearing first makes each load replace the map rather than merge into it; an empty
            // or non-table section leaves it empty.
            m_ButtonEffectsSettings.Clear();
            if (configEntries != null) {
                foreach (DictionaryEntry entry in configEntries) {
                    // Entries with non-string or empty keys are skipped. A value that is not a
                    // table still produces settings, with an empty FlowAction and no age-gate
                    // value.
                    var key = entry.Key as string;
                    var value = new ButtonEffectsSettings(entry.Value as Hashtable);
                    if (!string.IsNullOrEmpty(key) && value != null) {
                        m_ButtonEffectsSettings.Add(key, value);
                    }
                }
            }
        }

        #endregion

    }
}
