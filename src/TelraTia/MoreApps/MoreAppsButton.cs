/*
 * Drives one promotional button for one configured location. It positions the button from offset
 * percentages, cycles through the location's app icons whose app, outline and mask images all
 * downloaded, and slides its panel in and out. Three Timer fields only advance when Update calls
 * them: the delay timer calls Show, the hide timer calls Hide after ShowTime, and the show timer
 * calls ShowButton after HideTime, so shown and hidden phases can alternate. InitializeButton
 * creates the show and hide timers, so it has to run before Show or Hide use them. CleanUp resets
 * the icon index and the initial-wait flag on each hide.
 */
using System.Collections;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace TelraTia.MoreApps
{
	public class MoreAppsButton : MonoBehaviour
	{
		#region Public

		public string LocationName
		{
			get { return m_LocationName; }
		}

		public bool IsVisible
		{
			get { return m_IsVisible; }
			set
			{
				m_IsVisible = value;
				// Unlike HideImmediately, which writes only the field, this setter also activates
				// or deactivates the button object.
				m_Button.SetActive(value);
			}
		}

		public UIButton Button
		{
			get { return m_Button; }
		}

		public MoreAppsButtonUIPanel MoreAppsUIPanel
		{
			get { return m_MoreAppsUIPanel; }
		}

		public MoreAppsService.eMoreAppsButtonStatus CurrentStatus
		{
			get { return m_MoreAppsService.CurrentStatus; }
		}

		#endregion

		#region Const

		private const string SLIDE_ANIMATION_NAME = "MoreAppsSlide";
		private const string SPIN_ANIMATION_NAME = "MoreAppsSpin";
		private const string LANDANO_ICON = "budgeicon";
		private const string TELEMETRY_MORE_APPS_BUTTON_SERVED = "MoreApps.ButtonServed";

		private const string MAIN_TEXTURE = "_MainTex";
		private const string OUTLINE_TEXTURE = "_OutlineTex";
		private const string MASK_TEXTURE = "_MaskTex";

		private const int DEFAULT_SCALE_FACTOR = 1;
		private const int DEFAULT_RESOLUTION = 128;
		private const float DEFAULT_DPI = 132f;
		private const float DEFAULT_SCREEN_SCALE = 1f;

		#endregion

		#region Public Attributes

		/// <summary>
		/// Awake replaces this with a new instance, so any value assigned before Awake is
		/// overwritten.
		/// </summary>
		public MoreAppsService m_MoreAppsService;

		#endregion

		#region Serialize Tag Attributes

		[SerializeField]
		private UIButton m_Button;

		[SerializeField]
		private MoreAppsButtonUIPanel m_MoreAppsUIPanel;

		[SerializeField]
		private MoreAppsUISpinner m_MoreAppsUISpinner;

		#endregion

		#region Private Attributes

		/// <summary>
		/// True only while the status is SLIDING_IN or SLIDING_OUT, as set in SetCurrentStatus;
		/// Show and StartAnimation do nothing while it holds.
		/// </summary>
		private bool m_IsAnimating;
		/// <summary>
		/// Makes the CycleStartDelayInSecs wait happen only on the first flip after each show;
		/// CleanUp clears it again.
		/// </summary>
		private bool m_InitialWaitDone;

		private string m_LocationName = string.Empty;
		private bool m_IsVisible = true;

		private Timer m_ShowAfterDelayTimer;

		private MoreAppsConfig.LocationEntry m_LocationEntry = MoreAppsConfig.LocationEntry.Empty;

		private Timer m_ShowButtonTimer;
		private Timer m_HideButtonTimer;

		private int m_CurrentImageIndex;

		#endregion

		#region Unity Lifecycle

		void Awake()
		{
			m_MoreAppsService = new MoreAppsService();
		}

		/// <summary>
		/// Each timer is null until InitializeButton or ShowAfterDelay creates it, so the checks
		/// skip timers that do not exist yet.
		/// </summary>
		void Update()
		{
			if(m_ShowAfterDelayTimer != null)
			{
				m_ShowAfterDelayTimer.Update();
			}
			if(m_ShowButtonTimer != null)
			{
				m_ShowButtonTimer.Update();
			}
			if(m_HideButtonTimer != null)
			{
				m_HideButtonTimer.Update();
			}
		}

		void OnDestroy()
		{
			m_ShowAfterDelayTimer = null;
			StopAllCoroutines();
		}

		#endregion

		#region Public Method

		public void InitializeButton(MoreAppsConfig.LocationEntry entry, string location)
		{
			m_LocationEntry = entry;
			m_LocationName = location;
			m_ShowButtonTimer = new Timer(0, MoreAppsManager.Instance.UseUnscaledTime);
			m_HideButtonTimer = new Timer(0, MoreAppsManager.Instance.UseUnscaledTime);

			// The setting is "x,y" in percent, parsed with the invariant culture so "." is the
			// decimal mark in every locale. For example, "10,0" with localPosition.x 200 gives
			// moveAlongX -20: the button moves to 180, and the hidden offset's x grows by 20 so
			// the hidden spot stays where it was.
			string[] buttonOffsetPercentage = m_LocationEntry.ButtonOffsetPercentage.Split(',');
			var moveAlongX = -(float.Parse(buttonOffsetPercentage[0], CultureInfo.InvariantCulture) / 100f * transform.localPosition.x);
			var moveAlongY = -(float.Parse(buttonOffsetPercentage[1], CultureInfo.InvariantCulture) / 100f * transform.localPosition.y);
			// Only the chosen slide axis keeps its hidden offset; the other axis component is set
			// to zero.
			if (m_MoreAppsUIPanel.m_CustomSlideAxis == MoreAppsButtonUIPanel.eCustomSlideAxis.X)
			{
				m_MoreAppsUIPanel.m_HiddenPositionDiff = new Vector3(m_MoreAppsUIPanel.m_HiddenPositionDiff.x - moveAlongX, 0, m_MoreAppsUIPanel.m_HiddenPositionDiff.z);
			}
			else
			{
				m_MoreAppsUIPanel.m_HiddenPositionDiff = new Vector3(0, m_MoreAppsUIPanel.m_HiddenPositionDiff.y - moveAlongY, m_MoreAppsUIPanel.m_HiddenPositionDiff.z);
			}
			transform.localPosition = new Vector3(moveAlongX + transform.localPosition.x, moveAlongY + transform.localPosition.y, transform.localPosition.z);
		}

		public void SetCurrentStatus(MoreAppsService.eMoreAppsButtonStatus status)
		{
			m_IsAnimating = status == MoreAppsService.eMoreAppsButtonStatus.SLIDING_IN || status == MoreAppsService.eMoreAppsButtonStatus.SLIDING_OUT;
			m_MoreAppsService.SetMoreAppsStatus(status);
			// Each change to SWITCH_ICON starts another flip run, which is how cycling continues
			// past a single image.
			if (status == MoreAppsService.eMoreAppsButtonStatus.SWITCH_ICON)
			{
				StartCoroutine(WaitAndFlipImage());
			}
		}

		public void ShowButton()
		{
			// When no icon set has loaded, the index is -1 and nothing is shown. Otherwise running
			// coroutines are stopped so that only one flip loop runs.
			m_CurrentImageIndex = LoadedImageSetIndex();
			if (m_CurrentImageIndex >= 0)
			{
				StopAllCoroutines();
				StartCoroutine(WaitAndFlipImage());
				if (Button.m_IsEnabled && !m_IsAnimating)
				{
					ShowAfterDelay(m_LocationEntry.Delay);
				}
			}
		}

		public void HideImmediately()
		{
			// Skips the slide animation. The status ends as HIDDEN, and CleanUp stops the flip
			// loop.
			m_MoreAppsUISpinner.StopSpin();
			m_MoreAppsUIPanel.HideImmediate(true);
			SetCurrentStatus(MoreAppsService.eMoreAppsButtonStatus.HIDDEN);
			m_IsVisible = false;
			CleanUp();
		}

		public void Hide()
		{
			if (m_MoreAppsService.CurrentStatus != MoreAppsService.eMoreAppsButtonStatus.HIDDEN)
			{
				m_MoreAppsUISpinner.StopSpin();
				m_MoreAppsUIPanel.Hide(true, true, MoreAppsManager.Instance.UseUnscaledTime);
			}
			// With HideTime above zero, ShowButton is scheduled after HideTime. It is removed
			// before being added, so repeated hides never stack several ShowButton subscriptions.
			if (m_LocationEntry.HideTime > 0)
			{
				m_ShowButtonTimer.m_OnDone -= ShowButton;
				if (m_ShowButtonTimer.IsDone)
				{
					m_ShowButtonTimer.Restart();
				}
				else
				{
					m_ShowButtonTimer.Start(m_LocationEntry.HideTime);
				}
				m_ShowButtonTimer.m_OnDone += ShowButton;
			}
			CleanUp();
		}

		public string GetCurrentImage()
		{
			string app = string.Empty;
			// An index of -1, or one past the list, returns an empty string.
			if (m_CurrentImageIndex >= 0 && m_CurrentImageIndex < m_LocationEntry.Apps.Count)
			{
				app = m_LocationEntry.Apps[m_CurrentImageIndex];
			}

			return app;
		}

		public static Vector3 GetButtonResolution()
		{
			// For example, a StandardImageResolution of 256 gives a scaleFactor of 2; with a
			// ScreenScale of 2 the resolution is 4, so the size is 512 by 512, with z set to 1.
			float scaleFactor = MoreAppsManager.Instance.Configuration.StandardImageResolution / DEFAULT_RESOLUTION;
            float resolution = ScreenScale*scaleFactor;
			Vector3 sizeFactor = new Vector3(DEFAULT_RESOLUTION * resolution, DEFAULT_RESOLUTION * resolution, DEFAULT_SCALE_FACTOR);

			return sizeFactor;
		}

		#endregion

		#region Private Methods

		private void Show()
		{
			// No telemetry is logged when the show is skipped.
			if (!RenmeRio.Instance.IsInternetReachable || m_IsAnimating || !m_Button.m_IsEnabled)
			{
				return;
			}

			StartAnimation();

			MoreAppsManager.Instance.LogTelemetryEventWithLocation(TELEMETRY_MORE_APPS_BUTTON_SERVED, null, false);
		}

		private IEnumerator WaitAndFlipImage()
		{
			// Callers set m_CurrentImageIndex to a loadable index before starting this coroutine.
			MoreAppsImageData imageData = MoreAppsImageDownloader.GetImageDataForApp(m_LocationEntry.Apps.ElementAt(m_CurrentImageIndex));
			if (imageData.Result == eDownloadResult.SUCCESS)
			{
                SetTexture(imageData.Image);
			}

			// When the button is not visible this waits one frame only and then goes on.
			if(!m_IsVisible)
			{
				yield return null;
			}
			if(!m_InitialWaitDone)
			{
				m_InitialWaitDone = true;
				// Realtime waits keep cycling even when Time.timeScale is zero; the scaled waits
				// stop while time is paused.
				if (MoreAppsManager.Instance.UseUnscaledTime)
				{
					yield return new WaitForSecondsRealtime(m_LocationEntry.CycleStartDelayInSecs);
				}
				else
				{
					yield return new WaitForSeconds(m_LocationEntry.CycleStartDelayInSecs);
				}
			}

			// extra time for the brand icon (index 0 of the app list)
			if(m_CurrentImageIndex == 0 && imageData.Url.ToLower().Contains(LANDANO_ICON))
			{
				if (MoreAppsManager.Instance.UseUnscaledTime)
				{
					yield return new WaitForSecondsRealtime(m_LocationEntry.LandanoIconShowTimeInSec);
				}
				else
				{
					yield return new WaitForSeconds(m_LocationEntry.LandanoIconShowTimeInSec);
				}
			}
			else if (MoreAppsManager.Instance.UseUnscaledTime)
			{
				yield return new WaitForSecondsRealtime(m_LocationEntry.AppCycleTimeInSecs);
			}
			else
			{
				yield return new WaitForSeconds(m_LocationEntry.AppCycleTimeInSecs);
			}
			// The index advances only after the wait, so the texture set above stays on screen for
			// the whole interval.
			SetNextImageIndex();

			// With a cycle time of zero the spinner is not started.
			if (m_LocationEntry.AppCycleTimeInSecs > 0)
			{
				m_MoreAppsUISpinner.StartSpin();
			}
		}

		private void ShowAfterDelay(float delay)
		{
			// A delay of zero or less shows the button at once. A new timer replaces any earlier
			// one, and the plain assignment leaves Show as its only handler.
			if(delay > 0)
			{
				m_ShowAfterDelayTimer = new Timer(delay, MoreAppsManager.Instance.UseUnscaledTime);
				m_ShowAfterDelayTimer.m_OnDone = Show;
				m_ShowAfterDelayTimer.Start();
			}
			else
			{
				Show();
			}
		}

		private bool CanShowButton(int appIconIndex)
		{
			// Outline and mask are shared by every app, so if either failed, no index passes this
			// check.
			MoreAppsImageData app = MoreAppsImageDownloader.GetImageDataForApp(m_LocationEntry.Apps[appIconIndex]);
			MoreAppsImageData outline = MoreAppsImageDownloader.GetImageDataForApp(m_LocationEntry.Outline);
			MoreAppsImageData mask = MoreAppsImageDownloader.GetImageDataForApp(m_LocationEntry.Mask);
			return app.Result == eDownloadResult.SUCCESS && outline.Result == eDownloadResult.SUCCESS && mask.Result == eDownloadResult.SUCCESS;
		}

		private int LoadedImageSetIndex()
		{
			// Returns the first loadable index, or -1 when none loads or the list is empty.
			for (int i = 0; i < m_LocationEntry.Apps.Count; i++)
			{
				if (CanShowButton(i))
				{
					return i;
				}
			}

			return -1;
		}

		private void SetNextImageIndex()
		{
			// Wraps around. For example, with 3 apps at index 2 and app 0 failed, this tries 0 and
			// then stops at 1. If nothing loads, it makes Count steps and ends on the starting
			// index. An empty list skips the loop, so the modulo is never taken by zero.
			for (int i = 0; i < m_LocationEntry.Apps.Count; i++)
			{
				m_CurrentImageIndex = (m_CurrentImageIndex+1) % m_LocationEntry.Apps.Count;
				if (CanShowButton(m_CurrentImageIndex))
				{
					break;
				}
			}
		}

		private void CleanUp()
		{
			m_ShowAfterDelayTimer = null;
			StopAllCoroutines();
			m_CurrentImageIndex = 0;
			m_InitialWaitDone = false;
		}

		private void SetTexture(Texture2D newTexture)
		{
			Renderer rend = Button.gameObject.GetComponent<Renderer>();
			// A null texture leaves the material as it was, including its mask and outline.
			if (newTexture != null)
			{
				rend.material.SetTexture(MAIN_TEXTURE, newTexture);

				// Update the mask
				MoreAppsImageData mask = MoreAppsImageDownloader.GetImageDataForApp(m_LocationEntry.Mask);
				if (mask.Result == eDownloadResult.SUCCESS)
				{
					rend.material.SetTexture(MASK_TEXTURE, mask.Image);
				}

				// Update the outline
				MoreAppsImageData outline = MoreAppsImageDownloader.GetImageDataForApp(m_LocationEntry.Outline);
				if (outline.Result == eDownloadResult.SUCCESS)
				{
                    // Sets the wrap mode on the downloaded outline texture itself before it is
                    // assigned.
                    outline.Image.wrapMode = TextureWrapMode.Repeat;
					rend.material.SetTexture(OUTLINE_TEXTURE, outline.Image);
				}
			}
		}

		private void StartAnimation()
		{
			if (LoadedImageSetIndex() >= 0)
			{
				// Does nothing if the button is already displayed or sliding. With ShowTime above
				// zero, Hide is scheduled in the same remove-then-add way used for ShowButton.
				if (m_MoreAppsService.CurrentStatus != MoreAppsService.eMoreAppsButtonStatus.DISPLAYED && !m_IsAnimating)
				{
					if (m_LocationEntry.ShowTime > 0)
					{
						m_HideButtonTimer.m_OnDone -= Hide;
						if (m_HideButtonTimer.IsDone)
						{
							m_HideButtonTimer.Restart();
						}
						else
						{
							m_HideButtonTimer.Start(m_LocationEntry.ShowTime);
						}
						m_HideButtonTimer.m_OnDone += Hide;
					}
					StopAllCoroutines();
					StartCoroutine(WaitAndFlipImage());
					// WILL_DISPLAY is set before the panel starts its slide.
					SetCurrentStatus(MoreAppsService.eMoreAppsButtonStatus.WILL_DISPLAY);
					m_MoreAppsUIPanel.Show(true, true, MoreAppsManager.Instance.UseUnscaledTime);
				}
			}
			else
			{
				// HideImmediately then sets HIDDEN, so NO_APP_ICONS_FOUND is replaced right away.
				SetCurrentStatus(MoreAppsService.eMoreAppsButtonStatus.NO_APP_ICONS_FOUND);
				HideImmediately();
			}
		}

		private static float ScreenScale
		{
			get
			{
                // Screen.dpi is 0 when unknown, so 132 is used instead. For example, 326 dpi gives
                // floor(2.47) = 2, and 160 dpi gives 1; the result is never below 1.
                float dpi = Screen.dpi;
                if (dpi <= 0)
                {
                    dpi = DEFAULT_DPI;
                }
                return Mathf.Max(DEFAULT_SCREEN_SCALE, Mathf.Floor(dpi / DEFAULT_DPI));
			}
		}

		#endregion
	}
}
