/*
 * Adjusts one horizontal axis of this object's local scale so x:z matches the aspect of its
 * renderer's main texture. It runs once at Start, in edit mode too.
 */
using UnityEngine;

/// <summary>
/// Keeps the texture ratio when scaling objects in the scene.
/// </summary>
[System.Obsolete("ScaleToRatio is deprecated. Use ScaleByDeviceScreenSize instead.")]
[ExecuteInEditMode]
public class ScaleToRatio : MonoBehaviour
{
    private void Start()
    {
        Renderer r = this.GetComponent<Renderer>();

        if (r != null && r.sharedMaterial != null && r.sharedMaterial.mainTexture != null)
        {
            Texture2D t = (Texture2D)r.sharedMaterial.mainTexture;
            // For a landscape texture, 200x100 on scale x=2, z=3 sets z to 2*0.5 = 1. If z is
            // already below x, nothing changes, and square textures are left alone.
            if (t.height < t.width)
            {
                if (this.transform.localScale.z >= this.transform.localScale.x)
                {
                    float ratio = (float)t.height / (float)t.width;
                    this.transform.localScale = new Vector3(this.transform.localScale.x, this.transform.localScale.y, ((this.transform.localScale.x) * ratio));
                }
            }
            else if (t.width < t.height)
            {
                // The portrait case mirrors this and derives x from z.
                if (this.transform.localScale.x >= this.transform.localScale.z)
                {
                    float ratio = (float)t.width / (float)t.height;
                    this.transform.localScale = new Vector3((this.transform.localScale.z * ratio), this.transform.localScale.y, this.transform.localScale.z);
                }
            }
        }
    }
}
