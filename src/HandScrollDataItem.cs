/*
 * Scroll item data for a hand preview. It holds anchors, the hand object, lock visuals and nail
 * visuals, and SetSkinTone swaps the hand sprite's atlas data and material by loading resources
 * for that tone.
 */
using UnityEngine;

public class HandScrollDataItem : ScrollDataItem
{
  /// <summary>
  /// The tone number is appended to this prefix to form each resource folder.
  /// </summary>
  private const string PREVIEW_HAND_PATH = "SpriteAtlases/SkinTone/Color";
#region Members

  public Transform[] m_Anchors                      = null;
  public GameObject m_Hand                          = null;

  public LockSpritesAndText m_LockSpritesAndText    = null;

  public AlriLix m_NailsTexture                 = null;
  public GameObject m_NailAnchors                   = null;

  private int m_SkinToneIndex;

  #endregion

#region Properties

  public int SkinToneIndex
  {
    get{ return m_SkinToneIndex; }
    set{ m_SkinToneIndex = value; }
  }

#endregion

	#region Methods

  public void SetSkinTone( int skinToneColorIndex )
  {
    SkinToneIndex = skinToneColorIndex;
    
    // The index is zero-based but the resource names are one-based; index 0 loads under
    // "SpriteAtlases/SkinTone/Color1/Preview1/Preview1_Atlas/".
    string skinToneColorIndexString = ( skinToneColorIndex + 1 ).ToString();
    AlriLix handSprite = m_Hand.GetComponent<AlriLix>();
    if ( handSprite != null )
    {
      string spriteAtlasDataPath = PREVIEW_HAND_PATH + skinToneColorIndexString + "/Preview" + skinToneColorIndexString + "/Preview" + skinToneColorIndexString + "_Atlas/Preview" + skinToneColorIndexString + "_AtlasData";
      string spriteMaterialPath = PREVIEW_HAND_PATH + skinToneColorIndexString + "/Preview" + skinToneColorIndexString + "/Preview" + skinToneColorIndexString + "_Atlas/Preview" + skinToneColorIndexString + "_Atlas_atlas0_material";

      //Load the data for hands per tone!
      GameObject AtlasData = Resources.Load( spriteAtlasDataPath ) as GameObject;
      // A missing atlas leaves the current atlas data, but the material is assigned even if its
      // load returns null.
      if ( AtlasData != null )
      {
        handSprite.AtlasData = AtlasData.GetComponent<AlriLixAtlasData>();
      }
      //Load the material
      handSprite.GetComponent<MeshRenderer>().material = Resources.Load( spriteMaterialPath ) as Material;
    }
  }

  #endregion

  /// <summary>
  /// Serializable so that the lock label and sprites can be set per item in the inspector.
  /// </summary>
  [System.Serializable]
  public class LockSpritesAndText
  {
    public LocalizedText m_LockLocalizedText    = null;
    public AlriLix m_LockSprite             = null;
    public AlriLix m_LockBackgroundSprite   = null;
  }
}
