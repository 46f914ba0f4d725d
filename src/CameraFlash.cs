/*
 * Runs a flash overlay on this object's renderer. CameraFlashStart shows the object, stops this
 * behaviour's coroutines, then fades the material alpha up to opaque while a flash sound and then
 * a voice clip play. At full opacity it invokes m_FlashMidway and chains a fade back to
 * transparent, which ends by invoking m_FlashCompleted. CameraFlashEnd jumps straight to the
 * fade-out.
 */
using TelraTia.Extensions;
using UnityEngine;

public class CameraFlash : MonoBehaviour
{
    //! Delegates
    public delegate void FlashMidway();
    public delegate void FlashCompleted();

    //! Methods
    private void OnDestroy()
    {
        StopAllCoroutines();

        this.m_SFXFlash = null;
        this.m_VOFlash = null;
    }
    public void CameraFlashStart()
    {
        Display();
        // Stopping this behaviour's coroutines first keeps an earlier fade from still writing
        // alpha alongside the new one.
        StopAllCoroutines();

        this.StartStoppableCoroutine(CameraFlashFadeInCoroutine());
        this.StartStoppableCoroutine(CameraSFXCoroutine());
    }
    public void CameraFlashEnd()
    {
        Display();
        StopAllCoroutines();

        this.StartStoppableCoroutine(CameraFlashFadeOut());
    }
    protected virtual void Display()
    {
        GameObjectPre4Support.SetActivePre4(this.gameObject, true);
    }
    protected virtual System.Collections.IEnumerator CameraSFXCoroutine()
    {
        if (this.m_SFXFlash)
        {
            AudioManager.Instance.StopSFX();
            AudioManager.Instance.PlaySFX(this.m_SFXFlash);
            // Waiting for the clip's length delays the voice clip until the flash sound has
            // finished.
            yield return new WaitForSeconds(this.m_SFXFlash.length);
        }

        if (this.m_VOFlash)
        {
            AudioManager.Instance.StopVOSFX();
            AudioManager.Instance.PlayVOSFX(this.m_VOFlash);
        }
    }
    protected virtual System.Collections.IEnumerator CameraFlashFadeInCoroutine()
    {
        Renderer r = GetComponent<Renderer>();
        // Renderer.material gives this renderer its own material instance, so the alpha change
        // affects only this object.
        Material mat = r.material;
        float duration = this.m_FlashFadeInDuration;
        float ratio = 0.0f;
        float startTime = Time.time;
        Color colorTemp = mat.color;

        // Each frame recomputes ratio from elapsed Time.time, so the fade lasts the same time at
        // any frame rate. A zero or negative duration skips the loop entirely.
        while (ratio < 1.0f && duration > 0.0f)
        {
            ratio = InterpolationAnimation.GetInterpolationRatio(startTime, startTime + duration, Time.time, InterpolationAnimation.EaseInOutType.Expo);

            colorTemp.a = ratio;
            mat.color = colorTemp;
            yield return null;
        }

        // Forcing alpha to exactly 1 covers the skipped-loop case and any last ratio short of 1.
        colorTemp.a = 1.0f;
        mat.color = colorTemp;
        if (this.m_FlashMidway != null) this.m_FlashMidway();

        // The fade-out starts only after the midway callback has returned.
        this.StartStoppableCoroutine(CameraFlashFadeOut());
    }
    System.Collections.IEnumerator CameraFlashFadeOut()
    {
        Renderer r = GetComponent<Renderer>();
        Material mat = r.material;
        float duration = this.m_FlashFadeOutDuration;
        float ratio = 0.0f;
        float startTime = Time.time;
        Color colorTemp = mat.color;

        while (ratio < 1.0f && duration > 0.0f)
        {
            ratio = InterpolationAnimation.GetInterpolationRatio(startTime, startTime + duration, Time.time, InterpolationAnimation.EaseInOutType.Expo);

            colorTemp.a = 1.0f - ratio;
            mat.color = colorTemp;
            yield return null;
        }
        // Alpha ends at exactly 0 even when the zero-duration case skipped the loop.
        colorTemp.a = 0.0f;
        mat.color = colorTemp;

        if (this.m_FlashCompleted != null) this.m_FlashCompleted();
    }

    //! Attributes
    public FlashMidway m_FlashMidway;
    public FlashCompleted m_FlashCompleted;
    /// <summary>
    /// Durations are in seconds because they are measured against Time.time.
    /// </summary>
    public float m_FlashFadeInDuration = 0.2f;
    public float m_FlashFadeOutDuration = 0.2f;

    public AudioClip m_SFXFlash;
    public AudioClip m_VOFlash;
}
