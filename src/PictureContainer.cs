/*
 * Displays a picture on a quad so that it lines up with a bounding box, and crops back out the
 * part of the picture that the box covers. SetTexture rotates and scales the quad around the box,
 * destroys the previous texture and assigns the new one. GetTexture reads back the pixels under
 * the box into a new texture. Both rely on the BoxCollider cached by Init, and GetTexture assumes
 * the quad is centred on the box, which SetTexture arranges.
 */
using UnityEngine;

public class PictureContainer : MonoBehaviour
{
    public bool m_DisplayOnStart = true;
    public bool m_IsPortrait = false;

    // Bounding box defines the visible content from within the photo taken.
    // The rest of the photo will be clipped by this box
    public BoxCollider m_BoundingBox;

    public Material m_CameraTextureMaterial;

    public CameraCaptureMask m_CameraCaptureMask;

    private BoxCollider m_PictureContainerCollider;
    private bool m_IsInitialized = false;

    // Use this for initialization
    void Start()
    {
        Init();
        if (!m_DisplayOnStart)
        {
            // A zero scale hides the quad; SetTexture restores a real scale only when both the
            // bounding box and the collider exist.
            transform.localScale = Vector3.zero;
        }
    }

    public void SetTexture(Texture2D texture, bool fromCamera, bool deletePreviousTexture = true)
    {
        if (!m_IsPortrait)
        {
            transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        else
        {
            // Portrait pictures are rotated a quarter turn so the box measurements below match
            // what is shown.
            transform.localEulerAngles = new Vector3(0, 0, 90);
        }
        Init();

        if (m_BoundingBox && m_PictureContainerCollider)
        {
            float texturePictureWidth = texture.width;
            float texturePictureHeight = texture.height;
            float aspectRatioPicture = texturePictureWidth / texturePictureHeight;
            transform.position = m_BoundingBox.transform.position;
            // The width is first set to the picture's aspect ratio, for example 1280×720 gives
            // 1.78 by 1, and is then scaled uniformly to the box.
            transform.localScale = new Vector3(aspectRatioPicture, 1.0f, 1.0f);

            float boundingBoxWidth = m_BoundingBox.bounds.size.x;
            float boundingBoxHeight = m_BoundingBox.bounds.size.y;


            // The album picture is measured against the box with width and height swapped, and is
            // turned back to zero rotation at the end of this method.
            if (m_IsPortrait && !fromCamera)
            {
                boundingBoxWidth = m_BoundingBox.bounds.size.y;
                boundingBoxHeight = m_BoundingBox.bounds.size.x;
            }

            // Each ratio is 1 − box/container. For a container 4 by 2 and a box 3 by 3, the width
            // ratio is 0.25 and the height ratio is −0.5.
            float widthAspectRatio = (m_PictureContainerCollider.bounds.size.x - boundingBoxWidth) / m_PictureContainerCollider.bounds.size.x;
            float heightAspectRatio = (m_PictureContainerCollider.bounds.size.y - boundingBoxHeight) / m_PictureContainerCollider.bounds.size.y;

            float scaleFactor;
            // With that example, a camera picture uses 1 − (−0.5) = 1.5 and becomes 6 by 3,
            // covering the box. An album picture uses 1 − 0.25 = 0.75 and becomes 3 by 1.5,
            // fitting inside it.
            if (fromCamera)
            {
                //scale texture
                scaleFactor = 1.0f - Mathf.Min(widthAspectRatio, heightAspectRatio);
            }
            else
            {
                scaleFactor = 1.0f - Mathf.Max(widthAspectRatio, heightAspectRatio);
            }

            Vector3 scaleValue = transform.localScale;
            scaleValue.x *= scaleFactor;
            scaleValue.y *= scaleFactor;
            transform.localScale = scaleValue;


            // vignette mask
            if (m_CameraCaptureMask != null)
            {
                m_CameraCaptureMask.ApplyTiling();
            }
        }

        Renderer renderer = GetComponent<Renderer>();
        // Setting deletePreviousTexture to false keeps the old texture alive for another owner;
        // otherwise it is destroyed and unused assets are released.
        if (renderer.material != null && renderer.material.mainTexture != null && deletePreviousTexture)
        {
            DestroyImmediate(renderer.material.mainTexture, true);
            renderer.material.mainTexture = null;
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }

        // When set, the shared camera material replaces the renderer's material before the new
        // texture is assigned.
        if (m_CameraTextureMaterial)
        {
            renderer.material = m_CameraTextureMaterial;
        }
        renderer.material.mainTexture = texture;

        if (!fromCamera)
        {
            transform.localEulerAngles = new Vector3(0, 0, 0);
        }
    }

    /// <summary>
    /// Each call allocates a new RGB24 texture that the caller must manage, and the material must
    /// hold a Texture2D.
    /// </summary>
    public Texture2D GetTexture()
    {
        Texture2D resultImage;
        Color[] pixels = null;
        Renderer rend = GetComponent<Renderer>();
        if (rend)
        {
            Material material = rend.material;
            int textureWidth = material.mainTexture.width;
            int textureHeight = material.mainTexture.height;
            if (m_BoundingBox && m_PictureContainerCollider)
            {
                Vector3 containerSize = m_PictureContainerCollider.bounds.size;
                Vector3 boxSize = m_BoundingBox.bounds.size;
                if (Mathf.Abs(Mathf.DeltaAngle(transform.localEulerAngles.z, 90f)) < 1f)
                {
                    containerSize = new Vector3(containerSize.y, containerSize.x, containerSize.z);
                    boxSize = new Vector3(boxSize.y, boxSize.x, boxSize.z);
                }
                // The offset is the gap between the container edge and the box edge, converted to
                // pixels. For a 1000-pixel texture, a container 6 wide and a box 3 wide: (3 − 1.5)
                // × 1000 / 6 = 250.
                float offsetX = ((containerSize.x - boxSize.x) * 0.5f * textureWidth) / containerSize.x;
                if (offsetX < 0)
                    offsetX = 0;
                float offsetY = ((containerSize.y - boxSize.y) * 0.5f * textureHeight) / containerSize.y;
                if (offsetY < 0)
                    offsetY = 0;

                // computes the part of the picture that we want to save
                float savedWidth = ((((boxSize.x) * textureWidth) / containerSize.x));
                // With the same numbers, 3 × 1000 / 6 = 500, so columns 250 to 749 are kept; the
                // clamp stops a box larger than the container from reading past the texture.
                if (savedWidth > textureWidth)
                    savedWidth = textureWidth;
                float savedHeight = ((((boxSize.y) * textureHeight) / containerSize.y));
                if (savedHeight > textureHeight)
                    savedHeight = textureHeight;
                // The float sizes and offsets are truncated to whole pixels here and in GetPixels.
                resultImage = new Texture2D((int)savedWidth, (int)savedHeight, TextureFormat.RGB24, false);
                pixels = (material.mainTexture as Texture2D).GetPixels((int)offsetX, (int)offsetY, (int)savedWidth, (int)savedHeight);
            }
            else
            {
                resultImage = new Texture2D(textureWidth, textureHeight, TextureFormat.RGB24, false);
                pixels = (material.mainTexture as Texture2D).GetPixels(0, 0, textureWidth, textureHeight);
            }

            resultImage.SetPixels(pixels);
            resultImage.Apply(false);
            return resultImage;
        }

        return null;
    }

    #region Private Helper
    /// <summary>
    /// Runs at most once, from Start or from the first SetTexture, whichever comes first.
    /// </summary>
    private void Init()
    {
        if (!m_IsInitialized)
        {
            m_PictureContainerCollider = GetComponent<BoxCollider>();
            if (!m_PictureContainerCollider || !m_BoundingBox)
                Debug.LogWarning("PictureContainer : You should specify a bounding box and/or assign a collider to the gameObject to ensure everything is scaled right");
            m_IsInitialized = true;
        }
    }
    #endregion

	void OnDestroy()
	{
	    m_BoundingBox = null;
	    m_PictureContainerCollider = null;
	}
}
