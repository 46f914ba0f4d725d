/*
 * Animates an on/off switch: an indicator moves between an off anchor and an on anchor while the
 * background blends between the inactive and active colors taken from the style. Awake records the
 * starting isOn and snaps the indicator into place. Start compares isOn with that record to decide
 * whether the next value change should snap or animate. Animated changes run an iTween value tween
 * between 0 and 1, and iTween calls UpdateInterpolation by name each frame to lerp position and
 * color.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TelraTia.BelnoTra {
    [RequireComponent(typeof(ToggleGroup))]
    public class BUIToggleSwitch : BUIToggle, IBUIElement {

        #region Private Properties

        [SerializeField]
        private BUIImage m_Background;

        [SerializeField]
        private BUIImage m_Foreground;

        [SerializeField]
        private RectTransform m_OffPositionAnchor;

        [SerializeField]
        private RectTransform m_OnPositionAnchor;

        [SerializeField]
        private RectTransform m_StateIndicator;

        /// <summary>
        /// Cast to iTween.EaseType by numeric value, so its members must line up in order with
        /// iTween's enum.
        /// </summary>
        [SerializeField]
        private TelraTia.BelnoTra.Interpolation.eEaseTypes m_EaseType;

        [SerializeField]
        private float m_AnimationDuration;

        /// <summary>
        /// While false, the next value change snaps the indicator instead of animating it and then
        /// sets this to true.
        /// </summary>
        private bool	m_IsInitialized;
        private bool	m_WasOnInAwake;

        private Color m_BackgroundColorActive;
        private Color m_BackgroundColorInactive;

        private Vector3 m_CurrentPosition;
        private Vector3 m_TargetPosition;

        #endregion

        #region Accessors

        private bool ShouldStyleBackground {
            get { return Styles.BUIStyleResource.ShouldStyleBackground(m_ActiveStyleMask); }
        }

        #endregion

        #region Lifecycle

        protected override void Awake() {
            base.Awake();

            m_WasOnInAwake = this.isOn;

            InitializeToggleGroup();
            InitializeStateIndicator();
        }

        protected override void Start() {
            base.Start();

            // This will let us know if we need to animate transitions from user input, or set them instantly based
            // on data seeded at load time, without addressing the script-assigned attribute state.
            m_IsInitialized = this.isOn == m_WasOnInAwake;
        }

        protected override void OnValueChanged(bool value) {
            base.OnValueChanged(value);

            // In edit mode a value change does not move the indicator.
            if (Application.isPlaying) {
                if (m_IsInitialized) {
                    // The position is passed along, but the animated path ignores it and
                    // interpolates between the two anchors.
                    var targetPosition = GetTargetPosition();
                    SetIndicatorPosition(targetPosition);
                } else {
                    m_IsInitialized = true;
                    InitializeStateIndicator();
                }
            }
        }

        protected override void SetStyle(Styles.BUIStyleResource style) {
            base.SetStyle(style);

            if (style != null) {
                if (this.ShouldStyleBackground) {
                    var colors = style.ToggleSwitchColors;
                    // The style's normalColor becomes the on color and its disabledColor the off
                    // color of the background.
                    m_BackgroundColorActive = colors.normalColor;
                    m_BackgroundColorInactive = colors.disabledColor;

                    SetForegroundColor(style.NeutralColor);

                    UpdateBackgroundColor();
                }

                if (Styles.BUIStyleResource.ShouldStyleSoundEffects(m_ActiveStyleMask)) {
                    SoundButtonEffect soundButtonEffect = GetComponent<SoundButtonEffect>();
                    if (soundButtonEffect != null) {
                        if (soundButtonEffect.PressedSoundEffect == null) {
                            soundButtonEffect.PressedSoundEffect = style.ButtonPressedSoundEffect;
                        }
                        if (soundButtonEffect.ReleasedSoundEffect == null) {
                            soundButtonEffect.ReleasedSoundEffect = style.ButtonReleasedSoundEffect;
                        }
                    }
                }
            }
        }

        #endregion

        #region Methods

        private void InitializeToggleGroup() {
            var group = GetComponent<ToggleGroup>();
            if (group != null) {
                // With allowSwitchOff false, a ToggleGroup refuses to leave all of its toggles
                // off, which would stop a lone switch from turning off.
                group.allowSwitchOff = true;
            }
        }

        private void InitializeStateIndicator() {
            var targetPosition = GetTargetPosition();
            SetIndicatorPosition(targetPosition, isInstant: true);
        }

        private Color GetTargetBackgroundColor() {
            return this.isOn ? m_BackgroundColorActive : m_BackgroundColorInactive;
        }
		
        private Vector3 GetTargetPosition() {
			// Falls back to Vector3.zero, the world origin, when the anchor for the current state
			// is unassigned.
			var position = Vector3.zero;
			if (this.isOn && m_OnPositionAnchor != null) {
				position = m_OnPositionAnchor.position;
			} else if (!this.isOn && m_OffPositionAnchor != null) {
				position = m_OffPositionAnchor.position;
			}
			return position;
		}

        private void SetBackgroundColor(Color color) {
			if (m_Background != null) {
				m_Background.color = color;
			}
		}
		
		private void SetIndicatorPosition(Vector3 position, bool isInstant = false) {
			if (m_StateIndicator != null) {
				if (isInstant) {
					m_StateIndicator.transform.position = position;
                    // Snapping also sets the background color directly, because no tween will call
                    // UpdateInterpolation.
                    UpdateBackgroundColor();
				} else {
                    var easeType = (iTween.EaseType)m_EaseType;
                    var updateHandler = new System.Action<float>(UpdateInterpolation);
                    // isOn has already changed here. Turning on tweens from 0 to 1 (off anchor to
                    // on anchor, inactive to active color), and turning off tweens from 1 to 0.
                    var fromValue = base.isOn ? 0f : 1f;
                    var toValue = 1f - fromValue;
                    // iTween invokes the onupdate method by name on onupdatetarget each frame,
                    // passing the current value. The delegate only supplies the name, so
                    // UpdateInterpolation must keep its single float parameter.
                    var tweenParameters = new System.Collections.Hashtable {
                        { "from",           fromValue },
                        { "to",             toValue },
                        { "easetype",       easeType },
                        { "time",           m_AnimationDuration },
                        { "onupdate",       updateHandler.Method.Name },
                        { "onupdatetarget", base.gameObject },
                    };

                    // Stops any tween still running on this object, so a quick second toggle does
                    // not leave two tweens driving the indicator.
                    iTween.Stop(base.gameObject);
                    iTween.ValueTo(base.gameObject, tweenParameters);
				}
			}
		}

        private void UpdateBackgroundColor() {
            if (this.ShouldStyleBackground) {
                Color backgroundColor = GetTargetBackgroundColor();
                SetBackgroundColor(backgroundColor);
            }
        }

        private void UpdateInterpolation(float ratio) {
			if (m_Background != null && this.ShouldStyleBackground) {
				// A ratio of 0 gives the inactive color and 1 the active color; at 0.5 the
				// background sits halfway between them.
				var color = Color.Lerp(m_BackgroundColorInactive, m_BackgroundColorActive, ratio);
				SetBackgroundColor(color);
			}
			
			// Needs both anchors, unlike the snap path, which works with only the anchor for the
			// current state.
			if (m_StateIndicator != null && m_OffPositionAnchor != null && m_OnPositionAnchor != null) {
				var position = Vector3.Lerp(m_OffPositionAnchor.position, m_OnPositionAnchor.position, ratio);
				m_StateIndicator.transform.position = position;
			}
        }

        private void DarkenHighlightedStates() {
            base.colors = new ColorBlock {
                disabledColor           = base.colors.disabledColor,
                normalColor             = base.colors.normalColor,
                pressedColor            = base.colors.pressedColor,
                colorMultiplier         = base.colors.colorMultiplier,
                fadeDuration            = base.colors.fadeDuration,

                highlightedColor        = m_BackgroundColorInactive.Darken(0.5f),
            };
        }

        private void SetForegroundColor(Color color) {
            if (m_Foreground != null) {
                m_Foreground.color = color;
            }
        }

        #endregion
        
    }
}
