using UnityEngine;

using Landano.Hardware;

public class CameraSizeCalculator
{
    private const string CAMERA_ASPECT_PATH = "Prefabs/Cameras/CameraAspect";
    private CameraAspect m_AspectLimits;
    private float? m_OrthographicSize;
    private float m_AspectRatio;
    private Rect m_ViewPort;


    public void CalculateAspect()
    {
        // Set aspect limits
        if (m_AspectLimits == null)
        {
            m_AspectLimits = Resources.Load<CameraAspect>(CAMERA_ASPECT_PATH);
        }
        m_OrthographicSize = null;

        if (m_AspectLimits != null)
        {
            var ratio = (float)Screen.width / (float)Screen.height;
            float normalAspectMin = 0;
            float normalAspectMax = 0;
            m_AspectLimits.Get(out normalAspectMin, out normalAspectMax);

            // Set the viewport to fill the screen
            m_ViewPort = new Rect(0, 0, 1, 1);

            CameraAspect.eDimension fitTo = m_AspectLimits.FitTo;


            // Calculate the aspect ratio to use, clamping it to acceptable min and max values.
            switch (m_AspectLimits.FitTo)
            {
                case CameraAspect.eDimension.WIDTH:
                    if (ratio <= normalAspectMax)
                    {
                        m_AspectRatio = Mathf.Max(ratio, normalAspectMin);
                    }
                    else
                    {
                        fitTo = CameraAspect.eDimension.HEIGHT;
                        m_AspectRatio = normalAspectMax;
                    }
                    break;

                case CameraAspect.eDimension.HEIGHT:
                    if (ratio >= normalAspectMin)
                    {
                        m_AspectRatio = Mathf.Min(ratio, normalAspectMax);
                    }
                    else
                    {
                        fitTo = CameraAspect.eDimension.WIDTH;
                        m_AspectRatio = normalAspectMin;
                    }
                    break;
            }


            // Scale the viewport to maintain the correct aspect ratio
            switch (fitTo)
            {
                case CameraAspect.eDimension.WIDTH:

                    // Calculate the orthographic size to specify the width visible
                    m_OrthographicSize = (m_AspectLimits.FixedCameraWidth / m_AspectRatio) * 0.5f;

                    // Computer Screen.width when scaled to match the aspect ratio
                    float scaledWidth = Screen.width / m_AspectRatio;

                    // Compute the fraction of the screen height that the screen-filling viewport should be set to
                    m_ViewPort.height = scaledWidth / Screen.height;

                    // Center the viewport vertically
                    m_ViewPort.y = (1 - m_ViewPort.height) * 0.5f;
                    break;

                case CameraAspect.eDimension.HEIGHT:

                    // Computer Screen.height when scaled to match the aspect ratio
                    float scaledHeight = Screen.height * m_AspectRatio;

                    // Compute the fraction of the screen width that the screen-filling viewport should be set to
                    m_ViewPort.width = scaledHeight / Screen.width;

                    // Center the viewport horizontally
                    m_ViewPort.x = (1 - m_ViewPort.width) * 0.5f;
                    break;

            }
        }
    }


    public void ApplyAspect(Camera camera)
    {
      
        if (m_AspectLimits != null)
        {
            if (m_OrthographicSize != null)
            {
                camera.orthographicSize = m_OrthographicSize.Value;
            }
            camera.aspect = m_AspectRatio;
            camera.rect = m_ViewPort;
        }
    }
}
