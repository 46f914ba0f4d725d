/*
 * Loads a droppable item by id through ScrollItemAssetManager and parents the returned object
 * under this one. It gives this root its own collider, built from the first collider found in the
 * item, so touches hit the root. It then finds or adds a TransformableController and copies the
 * touch sounds and priority onto it. The two-argument LoadDropItem runs the id load first and only
 * then passes the parameter map to the LoadParameters hook, which subclasses override together
 * with GetParameters.
 */
using System.Collections.Generic;
using UnityEngine;

public class DroppedItem : MonoBehaviour
{
    public AudioClip m_SFXTouchBegin;
    public AudioClip m_SFXTouchEnd;
    /// <summary>
    /// Copied onto the TransformableController during loading, so it replaces that component's own
    /// default priority.
    /// </summary>
    public TouchHandler.Priority m_TouchPriority = TouchHandler.Priority.High;

    protected string m_ItemId;

    public string ItemId
    {
        get { return m_ItemId; }
    }

    /// <summary>
    /// Parameters are applied only when the id load succeeded; on failure this GameObject may
    /// already be destroyed.
    /// </summary>
    public void LoadDropItem(string itemId, Dictionary<string, string> parameters)
    {
        if (LoadDropItem(itemId))
        {
            LoadParameters(parameters);
        }
    }

    /// <summary>
    /// The base returns null; subclasses return the state that their LoadParameters reads back.
    /// </summary>
    public virtual Dictionary<string, string> GetParameters()
    {
        return null;
    }

    protected virtual void LoadParameters(Dictionary<string, string> parameters)
    {

    }

    /// <summary>
    /// Returns false in two cases: with no asset manager instance, where the object is kept and an
    /// error logged, or with no object for the id, where this GameObject is destroyed.
    /// </summary>
    public bool LoadDropItem(string itemId)
    {
        m_ItemId = itemId;
        GameObject dropItem = null;

        if (ScrollItemAssetManager.Instance == null)
        {
            Debug.LogError("ScrollItemAssetManager must be implemented in the project as a GameObject to support the ScrollItemController.");
            return false;
        }

        dropItem = ScrollItemAssetManager.Instance.LoadDropItem(itemId);

        if (dropItem != null)
        {
            // Collider kinds are tried in the order polygon 2D, any other 2D, then 3D, and only
            // the first kind found is copied; with none, the item is still parented and made
            // touchable.
            var childPolygonCollider = dropItem.GetComponentInChildren<PolygonCollider2D>();
            if (childPolygonCollider != null)
            {
                InitPolygonCollider(childPolygonCollider);
            }
            else
            {
                var childCollider = dropItem.GetComponentInChildren<Collider2D>();
                if (childCollider != null)
                {
                    InitCollider2D(childCollider, dropItem);
                }
                else
                {
                    var child = dropItem.GetComponentInChildren<Collider>();
                    if (child != null)
                    {
                        InitCollider3D(child, dropItem);
                    }
                    else
                    {
                        Debug.LogError("DroppedItem has no Collider !");
                    }
                }
            }

            dropItem.transform.parent = gameObject.transform;
            dropItem.transform.localPosition = Vector3.zero;

            // The search includes this GameObject and the item just parented under it, so a
            // controller already present is reused rather than a second one added.
            var transform = gameObject.GetComponentInChildren<TransformableController>();
            if (transform == null)
            {
                transform = gameObject.AddComponent<TransformableController>();
            }

            // AddComponent runs Awake at once but Start later, so on a fresh controller the
            // refresh below does nothing and Start applies these values itself.
            transform.m_SFXTouchBegin = m_SFXTouchBegin;
            transform.m_SFXTouchEnd = m_SFXTouchEnd;
            transform.m_TouchPriority = m_TouchPriority;
            transform.UpdateTouchHandlerProperties();

            return true;
        }

        Destroy(gameObject);
        return false;
    }

    private void InitPolygonCollider(PolygonCollider2D childCollider)
    {
        // PolygonCollider ScrollViewItem
        PolygonCollider2D collider = gameObject.AddComponent<PolygonCollider2D>();
        // Points are copied as they are, without the item's scale, unlike the box paths below.
        collider.points = childCollider.points;
        collider.offset = childCollider.offset;
    }

    private void InitCollider2D(Collider2D childCollider, GameObject dropItem)
    {
        // Box2DCollider ScrollViewItem
        var collider = gameObject.AddComponent<BoxCollider2D>();
        // Non-box colliders use their world-space bounds, which already include scale.
        var colliderSize = childCollider.bounds.size;
        if (childCollider is BoxCollider2D)
        {
            // A box uses its own size times the item's local scale; for example size (1, 2) on an
            // item scaled (2, 2, 1) gives (2, 4).
            colliderSize = (childCollider as BoxCollider2D).size;
            colliderSize.x *= dropItem.transform.localScale.x;
            colliderSize.y *= dropItem.transform.localScale.y;
            colliderSize.z *= dropItem.transform.localScale.z;
        }

        collider.size = colliderSize;
        collider.offset = childCollider.offset;
    }

    private void InitCollider3D(Collider childCollider, GameObject dropItem)
    {
        BoxCollider collider = gameObject.AddComponent<BoxCollider>();
        if (childCollider != null)
        {
            var colliderSize = childCollider.bounds.size;
            if (childCollider is BoxCollider)
            {
                colliderSize = (childCollider as BoxCollider).size;
                colliderSize.x *= dropItem.transform.localScale.x;
                colliderSize.y *= dropItem.transform.localScale.y;
                colliderSize.z *= dropItem.transform.localScale.z;
            }

            collider.size = colliderSize;
            // Only a BoxCollider child passes its center on; other 3D colliders get a box centered
            // on this object.
            collider.center = childCollider is BoxCollider ? (childCollider as BoxCollider).center : Vector3.zero;
        }
    }
}
