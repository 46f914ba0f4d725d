 /*
  * Stores camera fit settings as an asset made from the editor's create menu. It records which
  * screen dimension to fit and a fixed camera width. It also keeps two reference screen sizes
  * whose width-to-height ratios bound the supported aspect range, which Get returns in ascending
  * order.
  */
 using System;
 using UnityEngine;
 
 [CreateAssetMenu(fileName = "CameraAspect", menuName = "ScriptableObjects/Camera/CameraApsect", order = 0)]
 public class CameraAspect : ScriptableObject
 {
     #region Enums
 
     public enum eDimension
     {
         WIDTH,
         HEIGHT,
     }
 
     #endregion
 
     #region Constants
 
     private const Single DEFAULT_CAMERA_WIDTH = 768.0f;
 
     #endregion
 
     #region Private Fields
 
     [Header("Best Fit")]
 
     [SerializeField] private eDimension m_FitTo;
 
     /// <summary>
     /// Each limit is read as width over height; with the default of (1, 1) both ratios are 1, so
     /// Get reports a range of exactly 1 to 1.
     /// </summary>
     [Header("Aspect Limits")]
 
     [SerializeField] private Vector2 m_ScreenSizeTallest = Vector2.one;
     [SerializeField] private Vector2 m_ScreenSizeWidest = Vector2.one;
 
     // Don't change this, as most if not all graphics used will have been produced at this size.
     // Changing this may distort graphics.
     [SerializeField, HideInInspector] private Single m_FixedCameraWidth = DEFAULT_CAMERA_WIDTH;
 
     #endregion
 
     #region Public Properties
 
     public eDimension FitTo
     {
         get
         {
             return m_FitTo;
         }
     }
 
     public Single FixedCameraWidth
     {
         get
         {
             return m_FixedCameraWidth;
         }
     }
 
     #endregion
 
     #region Public Methods
 
     /// <summary>
     /// Either limit field may hold the narrower size because the two ratios are sorted here:
     /// tallest (9, 16) and widest (16, 9) give min 0.5625 and max about 1.778, and swapping the
     /// two fields gives the same result.
     /// </summary>
     public void Get(out Single min, out Single max)
     {
         Single tallestRatio = (m_ScreenSizeTallest.x / m_ScreenSizeTallest.y);
         Single widestRatio = (m_ScreenSizeWidest.x / m_ScreenSizeWidest.y);
 
         min = (tallestRatio <= widestRatio) ? tallestRatio : widestRatio;
         max = (widestRatio >= tallestRatio) ? widestRatio : tallestRatio;
     }
 
     #endregion
 }
