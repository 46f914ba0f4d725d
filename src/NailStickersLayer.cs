/*
 * Holds the stickers placed on a nail, plus separate outline objects, and keeps every
 * WorldSpaceMask under them clipped to the current nail shape. OnShapeSet stores the new mask and
 * re-applies it to the existing stickers. AddSticker and AddStickerOutline apply whatever mask is
 * stored at that moment, so an item added before any shape is set gets a null mask until the next
 * OnShapeSet. ResetLayer destroys every sticker and outline and empties all three collections.
 */
using UnityEngine;
using System.Collections.Generic;

public class NailStickersLayer : BaseNailLayer 
{
    protected Texture2D m_Mask;

    [SerializeField]
    protected Transform m_WorldSpaceMaskAnchor;

    public List<GameObject> m_StickersOnNail = new List<GameObject>();
    /// <summary>
    /// Maps each outline object to a count. AddStickerOutline starts the count at 0, and
    /// RemoveSticker lowers the count of the outline paired with the removed sticker.
    /// </summary>
    public Dictionary<GameObject, int> m_StickerOutlines = new Dictionary<GameObject, int>();
    /// <summary>
    /// Maps a sticker to its outline object. RemoveSticker and RemoveStickerOutlines only read and
    /// clear this map.
    /// </summary>
    public Dictionary<GameObject, GameObject> m_StickerOutlinePairs = new Dictionary<GameObject, GameObject>();

    public Texture2D MaskTexture { get { return m_Mask; } }
    public Transform MaskAnchor { get { return m_WorldSpaceMaskAnchor; } }

    public override void ResetLayer(bool notify = true)
    {
        base.ResetLayer(notify);

        foreach(GameObject currentStickerOnNail in m_StickersOnNail)
        {
            // Unity objects that were already destroyed compare equal to null, so they are skipped
            // here.
            if (currentStickerOnNail != null)
            {
                Destroy(currentStickerOnNail);
            }
        }

        m_StickersOnNail.Clear();

        RemoveStickerOutlines();
    }

    public override void OnShapeSet(Texture2D shapeMask)
    {
        base.OnShapeSet(shapeMask);

        m_Mask = shapeMask;

        foreach (GameObject currentSticker in m_StickersOnNail)
        {
            if (currentSticker != null)
            {
                WorldSpaceMask[] worldSpaceMasks = currentSticker.GetComponentsInChildren<WorldSpaceMask>(true);

                foreach(WorldSpaceMask worldSpaceMask in worldSpaceMasks)
                {
                    worldSpaceMask.SetMask(m_WorldSpaceMaskAnchor, m_Mask);
                }
            }
        }
    }

    public virtual void AddSticker(GameObject sticker, float maskAlpha = 0f)
    {
        // Even a null sticker is stored; the later loops skip null entries.
        m_StickersOnNail.Add(sticker);

        if (sticker != null)
        {
            WorldSpaceMask[] worldSpaceMasks = sticker.GetComponentsInChildren<WorldSpaceMask>(true);

            foreach(WorldSpaceMask worldSpaceMask in worldSpaceMasks)
            {
                worldSpaceMask.SetMask(m_WorldSpaceMaskAnchor, m_Mask);
                worldSpaceMask.SetAlpha(maskAlpha);
            }
        }
    }

    /// <summary>
    /// Removes the sticker from tracking only; the game object itself is not destroyed.
    /// </summary>
    public virtual void RemoveSticker(GameObject sticker)
    {
        if (m_StickersOnNail.Contains(sticker))
        {
            m_StickersOnNail.Remove(sticker);
        }

        if (m_StickerOutlinePairs.ContainsKey(sticker))
        {
            // The indexer needs the paired outline to still be a key of m_StickerOutlines;
            // otherwise it throws KeyNotFoundException.
            m_StickerOutlines[m_StickerOutlinePairs[sticker]]--;
            m_StickerOutlinePairs.Remove(sticker);
        }
    }

    public virtual void AddStickerOutline(GameObject sticker)
    {
        Vector3 position = sticker.transform.localPosition;
        // Lowers local z by 0.5; for example, 2 becomes 1.5.
        position.z -= 0.5f;
        sticker.transform.localPosition = position;

        // Dictionary.Add throws if the same outline object is added twice.
        m_StickerOutlines.Add(sticker, 0);

        if (sticker != null)
        {
            WorldSpaceMask[] worldSpaceMasks = sticker.GetComponentsInChildren<WorldSpaceMask>(true);

            foreach (WorldSpaceMask worldSpaceMask in worldSpaceMasks)
            {
                worldSpaceMask.SetMask(m_WorldSpaceMaskAnchor, m_Mask);
                // Outlines always get full mask alpha, while stickers get the alpha passed to
                // AddSticker, which defaults to 0.
                worldSpaceMask.SetAlpha(1f);
            }
        }
    }

    public virtual void RemoveStickerOutlines()
    {
        foreach(GameObject current in m_StickerOutlines.Keys)
        {
            if (current != null)
            {
                Destroy(current);
            }
        }

        // Both maps are cleared together, so no pairing is left pointing to a destroyed outline.
        m_StickerOutlines.Clear();
        m_StickerOutlinePairs.Clear();
    }

    public void SetWorldSpaceMaskWidth(float width)
    {
        Vector3 scale = m_WorldSpaceMaskAnchor.localScale;
        // Only the anchor's x scale changes; y and z are kept.
        scale.x = width;
        m_WorldSpaceMaskAnchor.localScale = scale;
    }

    public void SetWorldSpaceMaskAlpha(float alpha)
    {
        foreach(GameObject current in m_StickersOnNail)
        {
            if (current != null)
            {
                WorldSpaceMask[] worldSpaceMasks = current.GetComponentsInChildren<WorldSpaceMask>(true);

                foreach(WorldSpaceMask worldSpaceMask in worldSpaceMasks) 
                {
                    worldSpaceMask.SetAlpha(alpha);
                }
            }
        }
    }

    public void SetOutlineWorldSpaceMaskAlpha(float alpha)
    {
        foreach(GameObject current in m_StickerOutlines.Keys)
        {
            if (current != null)
            {
                WorldSpaceMask[] worldSpaceMasks = current.GetComponentsInChildren<WorldSpaceMask>(true);
                
                foreach(WorldSpaceMask worldSpaceMask in worldSpaceMasks)
                {
                    worldSpaceMask.SetAlpha(alpha);
                }
            }
        }
    }
}
