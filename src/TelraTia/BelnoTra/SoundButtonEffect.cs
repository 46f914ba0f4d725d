/*
 * Button effect that plays one UI sound clip when the button is pressed and another when it is
 * released, through the AudioManager. The clips come from the inspector, or, when left empty, from
 * a style through the public properties that BUIToggleButton and BUIToggleSwitch set.
 */
using TelraTia.BelnoTra.Configurations;
using UnityEngine;

namespace TelraTia.BelnoTra {
    public class SoundButtonEffect : BUIButtonEffect {

        #region Private Properties

        private const string DEBUG_TAG = "BelnoTra";

        [SerializeField]
        private AudioClip m_PressedSoundEffect;

        [SerializeField]
        private AudioClip m_ReleasedSoundEffect;

        #endregion

        #region Accessors
		
        public AudioClip PressedSoundEffect {
            get { return m_PressedSoundEffect; }
            set { m_PressedSoundEffect = value; }
        }

        public AudioClip ReleasedSoundEffect {
            get { return m_ReleasedSoundEffect; }
            set { m_ReleasedSoundEffect = value; }
        }

        #endregion

        #region Button Effect Event Handlers
		
        protected override void OnButtonPressed(IBUIButton button) {
            base.OnButtonPressed(button);
			
            PlaySoundEffect(m_PressedSoundEffect);
        }

        protected override void OnButtonReleased(IBUIButton button) {
            base.OnButtonReleased(button);
			
            PlaySoundEffect(m_ReleasedSoundEffect);
        }

        #endregion
        
        #region Methods

        private void PlaySoundEffect(AudioClip soundEffect) {
            // An unassigned clip plays nothing, so either event can be left silent.
            if (soundEffect != null) {
                AudioManager.Instance.PlayUISFX(soundEffect, true);
            }
        }

        #endregion
    }
}
