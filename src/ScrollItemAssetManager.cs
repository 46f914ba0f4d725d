/*
 * Builds decoration objects by loading a prefab from Resources at the current catalogue path plus
 * the item id, then instantiating it. Start switches to the sticker catalogue and routes loading
 * through OnLoadDropItem, and Instance refers to the component whose Awake ran last.
 */
using UnityEngine;

public class ScrollItemAssetManager : MonoBehaviour
{
  public string m_PrefabPath;
  public bool m_UseDefaultLoadDropItem = true;
  private static ScrollItemAssetManager m_Instance;
  public static ScrollItemAssetManager Instance
  {
    get { return m_Instance; }
  }

  protected virtual void Awake()
  {
    m_Instance = this;

  }
  /// <summary>
  /// Returns null when no prefab exists at path/itemId, e.g.
  /// Prefabs/GameScene/NailView/Stickers/star for id star.
  /// </summary>
  public virtual GameObject LoadDropItem(string itemId)
  {
    GameObject result = null;
    if (m_UseDefaultLoadDropItem)
    {
      if (m_PrefabPath != string.Empty)
      {
        var dropPrefab = Resources.Load(m_PrefabPath + "/" + itemId) as GameObject;
        if (dropPrefab != null)
        {
          result = GameObject.Instantiate(dropPrefab);
        }
      }
    }
    else
    {
      // Start clears the flag, so this branch runs from then on unless the flag is set again; it
      // also names the instance after itemId.
      OnLoadDropItem(itemId, ref result);
    }
    return result;
  }
  public virtual bool IsUnlocked(string itemId)
  {
    var result = true;
    // OnIsUnlocked leaves the value unchanged, so every item reports unlocked.
    OnIsUnlocked(itemId, ref result);
    return result;
  }
  private void OnIsUnlocked(string itemId, ref bool unlocked)
  {
  }
  private void OnLoadDropItem(string itemId, ref GameObject dropItem)
  {
    if (!string.IsNullOrEmpty(m_PrefabPath))
    {
      var dropPrefab = Resources.Load(m_PrefabPath + "/" + itemId) as GameObject;
      if (dropPrefab != null)
      {
        dropItem = GameObject.Instantiate(dropPrefab);
        dropItem.name = itemId;
      }
    }
  }
  public void Start()
  {
    m_UseDefaultLoadDropItem = false;
    StickersMode();
  }

  public void StickersMode()
  {
    m_PrefabPath = "Prefabs/GameScene/NailView/Stickers";
  }

  public void CharacterMode()
  {
    m_PrefabPath = "Prefabs/GameScene/NailView/Characters";
  }
}
