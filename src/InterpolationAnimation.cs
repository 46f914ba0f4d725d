/*
 * Tweens a GameObject's position, Euler angles and scale, or a camera's position, angles and size,
 * toward targets over a duration. InterpolateObject or InterpolateCamera adds this component to a
 * new child helper and fills its fields. StartAnimation then runs a coroutine that eases the
 * values each frame, snaps them to the targets and calls InterpolateObjectEnd. StopAnimation also
 * calls InterpolateObjectEnd, which destroys the helper and passes the animated object to the
 * completion delegate.
 */
using UnityEngine;
using System.Collections;

// ------
// this class proceed to a animation between 2 position/rotation (and optionnaly scale)
// this animation is achieved in local OR global coordinates
// 
// To use this class just call the following : 
//  InterpolationAnimation anim = InterpolationAnimation.InterpolateObject(_animatableObj, _currentPosition, _currentAngle*-1, Vector3.one, _animationTimeAccumulatedTo.duration, InterpolationAnimation.EaseInOutType.Expo, OnAnimComplete);
// ----------------------------

public class InterpolationAnimation : MonoBehaviour
{
    /// <summary>
    /// Receives the animated GameObject, or the camera's GameObject for camera tweens.
    /// </summary>
    public delegate void InterpolationCompleteDelegate(GameObject animatedObject);

    public InterpolationCompleteDelegate m_InterpolationCompleteDelegate;

    /// <summary>
    /// Chooses local or world position and angles. Scale is written as localScale in both modes.
    /// The value is read on the first coroutine frame.
    /// </summary>
    public bool _IsLocal = true;
    public Vector3 _NewPosition;
    public Vector3 _NewAngle;
    public Vector3 _NewLocalScale;

    /// <summary>
    /// Single target that the camera coroutine applies to both orthographicSize and fieldOfView.
    /// </summary>
    public float _NewCameraSize;

    /// <summary>
    /// A value of zero or less skips the loop, so the targets are applied on the first coroutine
    /// frame.
    /// </summary>
    public float _Duration; // in seconds
    public InterpolationAnimation.EaseInOutType _EaseInOutType;

    private GameObject _AnimatedObj;
    private Camera _AnimatedCamera;

    /// <summary>
    /// _IsStarted and _IsStopped each change once, so StartAnimation and StopAnimation act at most
    /// once per instance.
    /// </summary>
    private bool _IsStarted;
    private bool _IsStopped;
    private bool _IsPaused;
    private bool _CanPause;
    /// <summary>
    /// Only InterpolateObject sets this, so camera tweens always run on scaled time.
    /// </summary>
    private bool _IsUsingUnscaledTime;

    public enum EaseInOutType
    {
        Linear,
        Quad,
        Expo,
        Cubique,
        QuadEaseOut,
    }


    // helper methods to interpolate between 2 values
    public static float GetInterpolationRatio(float startValue, float endValue, float currentValue, InterpolationAnimation.EaseInOutType type)
    {
		// Makes endValue at least startValue, so the range is never negative.
		if (endValue < startValue) {
			endValue = startValue;		
		}


        // Linear progress clamped to 0..1. For example, start 0, end 2 and current 0.5 give 0.25.
        float ratio = Mathf.Clamp01((currentValue - startValue) / (endValue - startValue));

        // For a ratio of 0.25: Quad gives about 0.146 (cosine ease in and out), Expo 0.0625
        // (squared), Cubique about 0.0156 (cubed) and QuadEaseOut 0.4375 (2r minus r squared).
        // Linear falls through to the raw ratio.
        switch (type)
        {
            case EaseInOutType.Quad:
                return Mathf.Clamp01(-(Mathf.Cos(Mathf.PI * ratio) / 2) + 0.5f);

            case EaseInOutType.Expo:
                return Mathf.Clamp01(Mathf.Pow(ratio, 2));

            case EaseInOutType.Cubique:
                return Mathf.Clamp01(Mathf.Pow(ratio, 3));

            case EaseInOutType.QuadEaseOut:
                return Mathf.Clamp01(-Mathf.Pow(ratio, 2) + (2 * ratio));
        }
        return ratio;
    }

    public static float GetInterpolationFloat(float oldValue, float newValue, float ratio)
    {
        return Mathf.Lerp(oldValue, newValue, ratio);
    }

    /// <summary>
    /// Lerps each component separately with Mathf.Lerp, which clamps the ratio to 0..1.
    /// </summary>
    public static Vector3 GetInterpolationVector3(Vector3 oldValue, Vector3 newValue, float ratio)
    {
        Vector3 returnValue = Vector3.zero;
        returnValue.x = GetInterpolationFloat(oldValue.x, newValue.x, ratio);
        returnValue.y = GetInterpolationFloat(oldValue.y, newValue.y, ratio);
        returnValue.z = GetInterpolationFloat(oldValue.z, newValue.z, ratio);
        return returnValue;
    }

    public static Vector3 GetUniversalAngles(Vector3 currentAngle)
    {
        currentAngle.x = GetUniversalAngle(currentAngle.x);
        currentAngle.y = GetUniversalAngle(currentAngle.y);
        currentAngle.z = GetUniversalAngle(currentAngle.z);
        return currentAngle;
    }

    /// <summary>
    /// Applies the two-argument overload to each axis, so every axis of the start angle can lerp
    /// the short way to the target.
    /// </summary>
    public static Vector3 GetUniversalAngles(Vector3 currentAngle, Vector3 otherAngle)
    {
        currentAngle.x = GetUniversalAngle(currentAngle.x, otherAngle.x);
        currentAngle.y = GetUniversalAngle(currentAngle.y, otherAngle.y);
        currentAngle.z = GetUniversalAngle(currentAngle.z, otherAngle.z);
        return currentAngle;
    }

    /// <summary>
    /// Normalizes currentAngle, then shifts it by a full turn toward otherAngle when the two are
    /// more than 180 apart. For example, 350 against 10 gives a gap of 340, so it becomes -10 and
    /// the lerp covers 20 degrees. In the other direction, 10 against 350 becomes 370. A current
    /// angle of exactly 180 is never shifted.
    /// </summary>
    public static float GetUniversalAngle(float currentAngle, float otherAngle)
    {
        currentAngle = GetUniversalAngle(currentAngle);
        float simpleAngle = Mathf.Abs(currentAngle - otherAngle);

        if (simpleAngle > 180 && currentAngle > 180)
        {
            currentAngle -= 360;
        }
        else if (simpleAngle > 180 && currentAngle < 180)
        {
            currentAngle += 360;
        }

        return currentAngle;
    }

    /// <summary>
    /// Adjusts by 360 only once: -30 becomes 330 and 400 becomes 40, but -400 only reaches -40.
    /// </summary>
    public static float GetUniversalAngle(float currentAngle)
    {
        if (currentAngle < 0)
        {
            currentAngle += 360;
        }
        else if (currentAngle > 360)
        {
            currentAngle -= 360;
        }
        return currentAngle;
    }

    // method to interpolate 2 object position based on current one
    public static InterpolationAnimation InterpolateObject(GameObject animatedObj, Vector3 newPosition, Vector3 newAngle, Vector3 newScale, float duration, InterpolationAnimation.EaseInOutType easeInOutType, InterpolationAnimation.InterpolationCompleteDelegate interpolationCompleteDelegate, bool canPause = true, bool useUnscaleTime = false)
    {
        // Reuses a helper named with the current Time.time suffix, or creates one without the
        // suffix. The helper is parented to the animated object, so destroying that object
        // destroys the helper too.
        GameObject newGameObject = GameObject.Find(animatedObj.name + "_interpolation_" + Time.time);
        if (newGameObject == null)
        {
            newGameObject = new GameObject(animatedObj.name + "_interpolation");
        }
        newGameObject.transform.parent = animatedObj.transform;

        // Only configures the helper. Nothing moves until StartAnimation is called.
        InterpolationAnimation instance = newGameObject.AddComponent<InterpolationAnimation>();
        instance.m_InterpolationCompleteDelegate = interpolationCompleteDelegate;

        instance._AnimatedCamera = null;
        instance._AnimatedObj = animatedObj;
        instance._NewPosition = newPosition;
        instance._NewAngle = newAngle;
        instance._NewLocalScale = newScale;
        instance._Duration = duration;
        instance._EaseInOutType = easeInOutType;
        instance._CanPause = canPause;
        instance._IsUsingUnscaledTime = useUnscaleTime;
        return instance;
    }

    // method to interpolate 2 camera position based on current one
    public static InterpolationAnimation InterpolateCamera(Camera animatedCamera, Vector3 newPosition, Vector3 newAngle, float newSize, float duration, InterpolationAnimation.EaseInOutType easeInOutType, InterpolationAnimation.InterpolationCompleteDelegate interpolationCompleteDelegate, bool canPause = true)
    {
        GameObject newGameObject = new GameObject(animatedCamera.name + "_interpolation");
        newGameObject.transform.parent = animatedCamera.transform;
        InterpolationAnimation instance = newGameObject.AddComponent<InterpolationAnimation>();
        instance.m_InterpolationCompleteDelegate = interpolationCompleteDelegate;
        instance._AnimatedCamera = animatedCamera;
        instance._AnimatedObj = null;
        instance._NewPosition = newPosition;
        instance._NewAngle = newAngle;
        instance._NewCameraSize = newSize;
        instance._Duration = duration;
        instance._EaseInOutType = easeInOutType;
        instance._CanPause = canPause;
        return instance;
    }

    /// <summary>
    /// Also runs when the parent is destroyed. In that case the coroutine stops and the completion
    /// delegate is never called.
    /// </summary>
    protected void OnDestroy()
    {
        StopAllCoroutines();
        m_InterpolationCompleteDelegate = null;
        _AnimatedObj = null;
        _AnimatedCamera = null;
    }

    /// <summary>
    /// If both an object and a camera were set, the object branch wins.
    /// </summary>
    public void StartAnimation()
    {
        if (!_IsStarted)
        {
            _IsStarted = true;
            StopAllCoroutines();
            if (_AnimatedObj != null)
            {
                InterpolateObjectStart();
            }
            else if (_AnimatedCamera != null)
            {
                InterpolateCameraStart();
            }
        }
    }

    /// <summary>
    /// Leaves the values wherever the last frame put them instead of snapping to the targets.
    /// </summary>
    public void StopAnimation(bool callCompleteDelegate = true)
    {
        if (_IsStarted && !_IsStopped)
        {
            _IsStopped = true;
            if (_AnimatedCamera != null)
            {
                InterpolateObjectEnd(_AnimatedCamera.gameObject, callCompleteDelegate);
            }
            else
            {
                InterpolateObjectEnd(_AnimatedObj, callCompleteDelegate);
            }
        }
    }

    /// <summary>
    /// Pausing is refused when _CanPause is false, but resuming is always allowed.
    /// </summary>
    public void Pause(bool paused)
    {
        if (paused && !_CanPause)
        {
            return;
        }
        _IsPaused = paused;
    }

    private void InterpolateObjectStart()
    {
        StopAllCoroutines();
        // When GameObjectPre4Support.GetActivePre4 returns false, no coroutine runs, and the tween
        // ends only through StopAnimation or destruction.
        if (GameObjectPre4Support.GetActivePre4(gameObject)){
            StartCoroutine("InterpolateObjectCoroutine");
        }
    }

    private IEnumerator InterpolateObjectCoroutine()
    {
        // Waits one frame before reading start values, so fields changed right after
        // StartAnimation still apply.
        yield return null;
        float duration = _Duration;
        float ratio = 0.0f;
        Vector3 oldPosition = _IsLocal? _AnimatedObj.transform.localPosition : _AnimatedObj.transform.position;
        // Start angles are rewrapped against the targets so each axis turns the short way round.
        Vector3 oldAngle = GetUniversalAngles(_IsLocal ? _AnimatedObj.transform.localEulerAngles : _AnimatedObj.transform.eulerAngles, _NewAngle);
        Vector3 oldScale = _IsLocal ? _AnimatedObj.transform.localScale : _AnimatedObj.transform.localScale;

        // Ends when the ratio reaches 1, the duration is not positive, or every start value
        // already equals its target. While paused, the condition stays true and the loop only
        // yields, without advancing time.
        while ((ratio < 1.0f && _Duration > 0 && (oldPosition != _NewPosition || oldAngle != _NewAngle || oldScale != _NewLocalScale)) || _IsPaused)
        {
            if (!_IsPaused)
            {
                if (_IsUsingUnscaledTime)
                {
                    duration -= Time.unscaledDeltaTime;
                }
                else
                {
                    duration -= Time.deltaTime;
                }
                // For example, with _Duration 2 after 0.5 s, elapsed time is 0.5 and the linear
                // ratio is 0.25.
                ratio = GetInterpolationRatio(0.0f, _Duration, _Duration - duration, _EaseInOutType);
                if (_IsLocal)
                {
                    _AnimatedObj.transform.localPosition = GetInterpolationVector3(oldPosition, _NewPosition, ratio);
                    _AnimatedObj.transform.localEulerAngles = GetInterpolationVector3(oldAngle, _NewAngle, ratio);
                    _AnimatedObj.transform.localScale = GetInterpolationVector3(oldScale, _NewLocalScale, ratio);
                }
                else
                {
                    _AnimatedObj.transform.position = GetInterpolationVector3(oldPosition, _NewPosition, ratio);
                    _AnimatedObj.transform.eulerAngles = GetInterpolationVector3(oldAngle, _NewAngle, ratio);
                    _AnimatedObj.transform.localScale = GetInterpolationVector3(oldScale, _NewLocalScale, ratio);
                }
            }
            yield return null;
        }

        // Snaps exactly to the targets, which also covers the cases where the loop was skipped.
        if (_IsLocal){
            _AnimatedObj.transform.localPosition = _NewPosition;
            _AnimatedObj.transform.localEulerAngles = _NewAngle;
            _AnimatedObj.transform.localScale = _NewLocalScale;
        }
        else {
            _AnimatedObj.transform.position = _NewPosition;
            _AnimatedObj.transform.eulerAngles = _NewAngle;
            _AnimatedObj.transform.localScale = _NewLocalScale;
        }
        InterpolateObjectEnd(_AnimatedObj);
    }

    private void InterpolateCameraStart()
    {
        StopAllCoroutines();
        // Unlike the object path, this starts without checking the helper's active state.
        StartCoroutine("InterpolateCameraCoroutine");
    }

    private IEnumerator InterpolateCameraCoroutine()
    {
        yield return null;
        float duration = _Duration;
        float ratio = 0.0f;
        Vector3 oldPosition = _IsLocal ? _AnimatedCamera.transform.localPosition : _AnimatedCamera.transform.position;
        Vector3 oldAngle = GetUniversalAngles(_IsLocal ? _AnimatedCamera.transform.localEulerAngles : _AnimatedCamera.transform.eulerAngles, _NewAngle);
        float oldSize = _AnimatedCamera.orthographicSize;
        float oldFieldOfView = _AnimatedCamera.fieldOfView;

        // Pausing does not keep this condition open. The pause wait sits inside the loop body
        // instead.
        while (ratio < 1.0f && (_Duration > 0 && (oldPosition != _NewPosition || oldAngle != _NewAngle || oldSize != _NewCameraSize || oldFieldOfView != _NewCameraSize)))
        {
            if (_IsUsingUnscaledTime)
            {
                duration -= Time.unscaledDeltaTime;
            }
            else
            {
                duration -= Time.deltaTime;
            }
            ratio = GetInterpolationRatio(0.0f, _Duration, _Duration - duration, _EaseInOutType);
            if (_IsLocal)
            {
                _AnimatedCamera.transform.localPosition = GetInterpolationVector3(oldPosition, _NewPosition, ratio);
                _AnimatedCamera.transform.localEulerAngles = GetInterpolationVector3(oldAngle, _NewAngle, ratio);
            }
            else
            {
                _AnimatedCamera.transform.position = GetInterpolationVector3(oldPosition, _NewPosition, ratio);
                _AnimatedCamera.transform.eulerAngles = GetInterpolationVector3(oldAngle, _NewAngle, ratio);
            }

            _AnimatedCamera.orthographicSize = Mathf.Lerp(oldSize, _NewCameraSize, ratio);
            _AnimatedCamera.fieldOfView = Mathf.Lerp(oldFieldOfView, _NewCameraSize, ratio);

            // A pause takes effect only after the current step has been applied. Paused frames are
            // not subtracted, because delta time is read only at the top of the loop.
            while (_IsPaused)
            {
                yield return null;
            }

            yield return null;
        }
        if (_IsLocal)
        {
            _AnimatedCamera.transform.localPosition = _NewPosition;
            _AnimatedCamera.transform.localEulerAngles = _NewAngle;
        }
        else
        {
            _AnimatedCamera.transform.position = _NewPosition;
            _AnimatedCamera.transform.eulerAngles = _NewAngle;
        }

        _AnimatedCamera.orthographicSize = _NewCameraSize;
        _AnimatedCamera.fieldOfView = _NewCameraSize;

        InterpolateObjectEnd(_AnimatedCamera.gameObject);
    }

    private void InterpolateObjectEnd(GameObject animatedObj, bool callCompleteDelegate = true)
    {
        StopAllCoroutines();
        // Destroy is deferred until the end of the frame, so the delegate below still runs and may
        // start a new tween on the same object.
        GameObject.Destroy(gameObject);
        if (m_InterpolationCompleteDelegate != null && callCompleteDelegate)
        {
            m_InterpolationCompleteDelegate(animatedObj);
        }

        _CanPause = true;
        m_InterpolationCompleteDelegate = null;
        _AnimatedObj = null;
        _AnimatedCamera = null;
    }
}
