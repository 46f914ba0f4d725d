/*
 * Switches the hand's skin tone by loading numbered materials and atlas data from Resources, and
 * fades one HD finger in or out. A switch call sets the fade direction and starts m_WaitTimer.
 * When the timer fires OnTimerEnded, Update runs UpdateFingerColor each frame until the alpha
 * reaches its end value. The hand also collects names of colours, patterns and stickers found on
 * the nails, skipping duplicates, and PushUsedItems sends them as telemetry events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseHand : MonoBehaviour
{
    public MeshRenderer m_UserHand;
    public Renderer m_HandSpriteRenderer;
    public GameObject[] m_NailAnchors;



    public GameObject[] m_HDFingers;
    public Material m_HDFingerMaterial;


    /// <summary>
    /// A value of -1 means no HD finger has been chosen yet. SwitchToHandFinger and
    /// UpdateFingerColor check the index range before using it.
    /// </summary>
    private int m_CurrentHDIndex = -1;

    private const float FADE_IN_DELAY = 0.5f;
    private const float FADE_OUT_DELAY = 0.2f;
    /// <summary>
    /// Both switch methods set this to FADE_OUT_DELAY, so each fade takes about 0.2 seconds in
    /// either direction. FADE_IN_DELAY only sets how long the timer waits first.
    /// </summary>
    private float m_ColorDuration = 0.5f;
    /// <summary>
    /// Fade progress from 0 to 1, reset to 0 by each switch call.
    /// </summary>
    private float m_Ratio;
    private bool m_IsFadeIn = true;
    private bool m_DoUpdate;
    private Timer m_WaitTimer = new Timer(FADE_IN_DELAY, false);

    private const string THUMB_STRING = "Thumb";

    private const string FINGER_SKIN_TONE_PATH = "SpriteAtlases/SkinTone/Color";
    private const string HAND_MATERIAL_PATH = "Materials/SkinTone/Hands/Hand";


    private const int FINGER_SPRITE_ID = 0;
    private const int THUMB_SPRITE_ID = 1;

    private bool m_IsFirstTimeCompleted = true;

    public bool IsFirstTimeCompleted
    {
        get { return m_IsFirstTimeCompleted; }
        set { m_IsFirstTimeCompleted = value; }
    }

    /// <summary>
    /// Contains checks keep these lists free of duplicates. No shown code clears them, so each
    /// PushUsedItems call reports every entry gathered so far.
    /// </summary>
    private List<string> m_ColourUsed = new List<string>();
    private List<string> m_BrushUsed = new List<string>();
    private List<string> m_PatternUsed = new List<string>();
    private List<string> m_PatternColourUsed = new List<string>();
    private List<string> m_CharacterUsed = new List<string>();
    private List<string> m_StampUsed = new List<string>();

    public void OnDestroy()
    {
        if (m_WaitTimer != null)
        {
            // Detaching the callback stops the timer from calling OnTimerEnded on a component that
            // has been destroyed.
            m_WaitTimer.m_OnDone = null;
        }


    }

    public void Awake()
    {
        // Connects the timer to the fade: no fade step runs until this callback sets m_DoUpdate.
        m_WaitTimer.m_OnDone = OnTimerEnded;
    }

    public void Update()
    {
        // While paused, neither the timer nor the fade moves forward, so both continue from the
        // same point after the pause ends.
        if (PauseManager.Instance.IsPaused) {
            return;
        }

        m_WaitTimer.Update();        
        if (m_DoUpdate)
        {
            UpdateFingerColor();
        }
    }

    public GameObject GetNailAnchor(GameEnums.eFingerType nailType)
    {
        return GetNailAnchor((int)nailType);
    }

    public GameObject GetNailAnchor(int index)
    {
        // Returns null when the array is missing or the index is out of range, for example index 5
        // when there are five anchors.
        if (m_NailAnchors != null && index >= 0 && index < m_NailAnchors.Length)
        {
            return m_NailAnchors[index];
        }

        return null;
    }

    public void SetModelHandSkinTone(int skinToneMaterialIndex)
    {
        // Resource names are numbered from 1, so index 0 loads "Materials/SkinTone/Hands/Hand1".
        string stoneIndxString = (skinToneMaterialIndex + 1).ToString();

        if (m_HandSpriteRenderer != null)
        {
            m_HandSpriteRenderer.material = Resources.Load(HAND_MATERIAL_PATH + stoneIndxString) as Material;
        }

        for (int i = 0; i < m_HDFingers.Length; ++i)
        {
            GameObject finger = m_HDFingers[i];

            AlriLix alriLix = finger.GetComponent<AlriLix>();

            if (alriLix != null)
            {
                // For index 0 this gives
                // "SpriteAtlases/SkinTone/Color1/Finger1/Finger1_Atlas/Finger1_AtlasData". The
                // material path is built the same way and differs only in its last part.
                string atlasDataResourcePath = FINGER_SKIN_TONE_PATH + stoneIndxString + "/Finger" + stoneIndxString + "/Finger" + stoneIndxString + "_Atlas/Finger" + stoneIndxString + "_AtlasData";
                string materialResourcePath = FINGER_SKIN_TONE_PATH + stoneIndxString + "/Finger" + stoneIndxString + "/Finger" + stoneIndxString + "_Atlas/Finger" + stoneIndxString + "_Atlas_atlas0_material";

                GameObject atlasData = Resources.Load(atlasDataResourcePath) as GameObject;
                
                if (atlasData != null)
                {
                    alriLix.AtlasData = atlasData.GetComponent<AlriLixAtlasData>();
                }

                // The material is assigned even if the atlas data failed to load. A failed Load
                // followed by the "as" cast assigns null.
                finger.GetComponent<MeshRenderer>().material = Resources.Load(materialResourcePath) as Material;
                
                // Only a finger whose name is exactly "Thumb" gets the thumb sprite. Every other
                // finger uses sprite 0.
                if (finger.name.CompareTo(THUMB_STRING) == 0)
                {
                    alriLix.SpriteId = THUMB_SPRITE_ID;
                }
                else
                {
                    alriLix.SpriteId = FINGER_SPRITE_ID;
                }
            }
        }
        
    }

    public void AddColourUsed(string color)
    {
        // The "ERASE" entry is never recorded as a used colour.
        if (!m_ColourUsed.Contains(color) && !color.Equals("ERASE"))
        {
            m_ColourUsed.Add(color);
        }
    }

    public void AddBrushUsed(string brush)
    {
        if (!m_BrushUsed.Contains(brush))
        {
            m_BrushUsed.Add(brush);
        }
    }

    public void AddPatternUsed(string pattern)
    {
        if (!m_PatternUsed.Contains(pattern))
        {
            m_PatternUsed.Add(pattern);
        }
    }

    public void AddPatternColourUsed(string color)
    {
        // Null and empty pattern colours are skipped, so a nail with no pattern colour adds
        // nothing here.
        if (!m_PatternColourUsed.Contains(color) && !string.IsNullOrEmpty(color))
        {
            m_PatternColourUsed.Add(color);
        }
    }

    public void AddCharacterUsed(string sticker)
    {
        if (!m_CharacterUsed.Contains(sticker))
        {
            m_CharacterUsed.Add(sticker);
        }
    }

    public void AddStampUsed(string sticker)
    {
        if (!m_StampUsed.Contains(sticker))
        {
            m_StampUsed.Add(sticker);
        }
    }

    public void PushUsedItems()
    {
        // For each nail this collects the glitter canvas's point-value keys as colours, the
        // pattern id and colour, and the name of the first child of each character sticker and
        // stamp.
        foreach (var item in PersistantObjectManager.Instance.HandController.NailInstance.Values)
        {
            GlitterCanvas gCanvas = item.m_NailGlitterLayer.m_Canvas as GlitterCanvas;            
            foreach (var colourMaterial in gCanvas.m_Evaluation.GetPointValues().Keys)
            {
               
                AddColourUsed(colourMaterial.ToString());
            }

            // Pattern Color
            AddPatternUsed(item.m_NailPatternLayer.m_PatternId);
            AddPatternColourUsed(item.m_NailPatternLayer.m_ColorId);

            foreach (GameObject characterSticker in item.m_NailCharacterLayer.m_StickersOnNail)
            {
                AddCharacterUsed(characterSticker.transform.GetChild(0).name);
            }
            foreach (GameObject characterSticker in item.m_NailStickersLayer.m_StickersOnNail)
            {
                AddStampUsed(characterSticker.transform.GetChild(0).name);
            }
        }
        // Each list is sent once to the main-menu events and then again to either the match-this
        // set or the freestyle set, chosen by GameMode.
        m_ColourUsed.ForEach(Telemetry.MainMenuColour_Used);
        m_BrushUsed.ForEach(Telemetry.MainMenuBrush_Used);
        m_PatternUsed.ForEach(Telemetry.MainMenuPattern_Used);
        m_PatternColourUsed.ForEach(Telemetry.MainMenuPattern_Colour_Used);
        m_CharacterUsed.ForEach(Telemetry.MainMenuCharacter_Used);
        m_StampUsed.ForEach(Telemetry.MainMenuStamp_Used);

        if (PersistantObjectManager.Instance.GameMode == GameEnums.eActivityId.MATCH_THIS) {
            m_ColourUsed.ForEach(Telemetry.MatchThismatchthis_Colour_Used);
            m_BrushUsed.ForEach(Telemetry.MatchThismatchthis_Brush_Used);
            m_PatternUsed.ForEach(Telemetry.MatchThismatchthis_Pattern_Used);
            m_PatternColourUsed.ForEach(Telemetry.MatchThismatchthis_Pattern_Colour_Used);
            m_CharacterUsed.ForEach(Telemetry.MatchThismatchthis_Character_Used);
            m_StampUsed.ForEach(Telemetry.MatchThismatchthis_Stamp_Used);

        }
        else {

            m_ColourUsed.ForEach(Telemetry.FreeStylefreestyle_Colour_Used);
            m_BrushUsed.ForEach(Telemetry.FreeStylefreestyle_Brush_Used);
            m_PatternUsed.ForEach(Telemetry.FreeStylefreestyle_Pattern_Used);
            m_PatternColourUsed.ForEach(Telemetry.FreeStylefreestyle_Pattern_Colour_Used);
            m_CharacterUsed.ForEach(Telemetry.FreeStylefreestyle_Character_Used);
            m_StampUsed.ForEach(Telemetry.FreeStylefreestyle_Stamp_Used);

        }
    }

    public void SwitchToHDFinger(GameEnums.eFingerType nailType)
    {
        // This method has no range check, and the index is kept even if the method returns early
        // at the material check below.
        m_CurrentHDIndex = (int)nailType;

        Material fingerMat = m_HDFingers[m_CurrentHDIndex].GetComponent<MeshRenderer>().material;

        if (fingerMat == null)
        {
            return;
        }

        m_ColorDuration = FADE_OUT_DELAY;
        Color lColor = fingerMat.color;
        // Alpha is set to 0 before the finger is activated, so it stays invisible through the 0.5
        // s wait and then fades in over about 0.2 s.
        lColor.a = 0f;
        fingerMat.color = lColor;
        m_HDFingers[m_CurrentHDIndex].SetActive(true);
        m_Ratio = 0f;
        m_IsFadeIn = true;
        m_WaitTimer.StartTime = FADE_IN_DELAY;
        m_WaitTimer.Start();
    }

    public void SwitchToHandFinger()
    {
        // If no valid HD finger is set, the fade-out timer still starts, but UpdateFingerColor
        // will then do nothing.
        if (m_HDFingers != null &&
            m_HDFingers.Length > m_CurrentHDIndex &&
            m_CurrentHDIndex >= 0 &&
            m_HDFingers[m_CurrentHDIndex] != null)
        {
            Renderer fingerRenderer = m_HDFingers[m_CurrentHDIndex].GetComponent<MeshRenderer>();

            // The method returns early only when a renderer exists but has no material.
            if (fingerRenderer != null && fingerRenderer.material == null)
            {
                return;
            }
        }

        m_ColorDuration = FADE_OUT_DELAY;
        m_Ratio = 0f;
        m_IsFadeIn = false;
        m_WaitTimer.StartTime = FADE_OUT_DELAY;
        m_WaitTimer.Start();
    }

    void UpdateFingerColor()
    {
        if (m_HDFingers != null &&
            m_HDFingers.Length > m_CurrentHDIndex &&
            m_CurrentHDIndex >= 0 &&
            m_HDFingers[m_CurrentHDIndex] != null)
        {
            Material fingerMat = m_HDFingers[m_CurrentHDIndex].GetComponent<MeshRenderer>().material;

            // Example: with a deltaTime of 0.02 and a duration of 0.2, the ratio grows by 0.1 each
            // frame and reaches 1 after 10 frames.
            m_Ratio = Mathf.Clamp01(m_Ratio + Time.deltaTime / m_ColorDuration);

            float alpha = 0f;

            if (!m_IsFadeIn)
            {
                alpha = Mathf.Lerp(1f, 0f, m_Ratio);
            }
            else
            {
                alpha = Mathf.Lerp(0f, 1f, m_Ratio);
            }

            Color lColor = fingerMat.color;
            lColor.a = alpha;
            fingerMat.color = lColor;

            // When the fade is finished, m_DoUpdate is cleared so the fade stops running until the
            // next timer callback.
            if (m_Ratio >= 1f)
            {
                m_DoUpdate = false;

                // After a fade-out the HD finger is deactivated. After a fade-in it stays active
                // at full alpha.
                if (m_CurrentHDIndex != -1 && !m_IsFadeIn)
                {
                    m_HDFingers[m_CurrentHDIndex].SetActive(false);
                }
            }
        }
    }

    private void OnTimerEnded()
    {
        m_DoUpdate = true;
    }

}
