/*
 * Lays out a string as separate per-word TextMesh objects under generated line objects, wrapping
 * to the width of m_TextBounds. Awake measures the word gap from the normal prefab, loads the
 * starting text and builds it, then sizes this object's BoxCollider to the laid-out height;
 * SetText rebuilds with new text. Build tears down the previous words and lines, splits the text,
 * and places each word, honoring inline markers for line breaks, indentation, bold and embedded
 * objects. Centering and clipping shaders are applied afterwards, and subclasses hook in through
 * the virtual text, parsing and indentation methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextArea : MonoBehaviour
{
    protected const int m_MultipleSpacesCount = 10;
    public string defaultText = string.Empty;
    public float m_CharacterSize = 1f;
    public Color m_LetterColor = Color.black;
    public bool m_UseMultipleSpaces;
    public float m_LineHeight = 50f;
    public Color textColor = Color.black;
    public Vector3 boldTextOffset = Vector3.zero;
    /// <summary>
    /// Scene objects embedded by '#n' markers, indexed by the digit after '#'. Build moves them
    /// into line objects rather than copying them.
    /// </summary>
    public List<GameObject> m_TextObjects;
    public bool m_AlignCenter;
    public float m_TextObjectOffsetY;
    public Shader m_ClippingTextMeshShader;
    public Shader m_ClippingImageShader;
    /// <summary>
    /// World y positions of these two transforms are read at build time and passed to the clipping
    /// shaders as _PositionTop and _PositionBottom.
    /// </summary>
    public Transform m_ClippingShaderTop;
    public Transform m_ClippingShaderBottom;
    public GameObject m_NormalTextPrefab;
    public GameObject m_BoldTextPrefab;
    /// <summary>
    /// Its world width (2 × extents.x) is the wrap width, and its x extent sets where each line
    /// starts.
    /// </summary>
    public BoxCollider m_TextBounds;
    /// <summary>
    /// Set in Awake from a measurement of the normal prefab; it stays 1 until then.
    /// </summary>
    protected float m_WordSpacing = 1f;
    protected string m_Text;
    protected List<string> m_Words;
    /// <summary>
    /// Word objects instantiated by the last Build, destroyed at the start of the next one.
    /// </summary>
    protected List<GameObject> m_TextMeshes;
    /// <summary>
    /// Number of lines in the last build, starting at 1 for the first line.
    /// </summary>
    protected int m_LineCount;
    private List<GameObject> m_Lines = new List<GameObject>();

    void Awake()
    {
        // Removes any TextMesh and MeshRenderer on this object itself, because the words are
        // rendered by instantiated children.
        TextMesh currentTextMesh = base.GetComponent<TextMesh>();
        if (currentTextMesh != null)
        {
            Destroy(currentTextMesh);
        }
        MeshRenderer meshRenderer = base.GetComponent<MeshRenderer>();
        if (meshRenderer != null)
        {
            Destroy(meshRenderer);
        }
        // Measures the gap a space adds: the width of "a a" minus twice the width of "a". For
        // example, 10-unit letters and a 26-unit pair give a spacing of 6. The probe object is
        // destroyed afterwards.
        var newNormalTextGO = (GameObject)GameObject.Instantiate(m_NormalTextPrefab);
        newNormalTextGO.transform.parent = this.transform;
        TextMesh newNormalTextMesh = newNormalTextGO.GetComponent<TextMesh>();
        newNormalTextMesh.text = "a";
        float letterWidth = newNormalTextMesh.GetComponent<Renderer>().bounds.size.x;
        newNormalTextMesh.text = "a a";
        m_WordSpacing = newNormalTextMesh.GetComponent<Renderer>().bounds.size.x - (2f * letterWidth);
        newNormalTextMesh.text = string.Empty;
        Destroy(newNormalTextGO);
        // Text must be loaded before Build, which reads m_Text; LoadDefaultText is virtual so that
        // subclasses can supply the text.
        LoadDefaultText();
        Build();
        // Resizes the BoxCollider to cover the built text: its width comes from m_TextBounds and
        // its height from GetFlowTextHeight. With 3 lines of 50 units the height is 200 and the
        // half-height 100, so the center y is -100 + 50 = -50. This step needs a BoxCollider on
        // this object.
        BoxCollider parentCollider = GetComponent<Collider>() as BoxCollider;
        Vector3 parentNewExtents = parentCollider.bounds.extents;
        Vector3 parentNewCenter = parentCollider.center;
        parentNewExtents.x = m_TextBounds.bounds.extents.x;
        parentNewExtents.y = GetFlowTextHeight() / 2f;
        parentNewCenter.y = -parentNewExtents.y + m_LineHeight;
        parentCollider.size = parentNewExtents * 2;
        parentCollider.center = parentNewCenter;
    }

    /// <summary>
    /// Replaces the text and rebuilds right away; the collider sized in Awake is not resized here.
    /// </summary>
    public void SetText(string newText)
    {
        m_Text = newText;
        Build();
    }

    /// <summary>
    /// Returns one line height more than the line count; for example, 2 lines at 50 units give 150.
    /// </summary>
    public float GetFlowTextHeight()
    {
        float textLineHeight = m_LineHeight;
        return (m_LineCount + 1) * textLineHeight;
    }

    /// <summary>
    /// Hook applied to m_Text at the start of every Build; the base version returns it unchanged.
    /// </summary>
    protected virtual string ParseAndReplaceText(string text)
    {
        return text;
    }

    protected virtual void LoadDefaultText()
    {
        m_Text = this.defaultText;
    }

    /// <summary>
    /// Indentation for the continuation line after an automatic wrap; zero by default.
    /// </summary>
    protected virtual float GetLineBreakIndentation()
    {
        return 0f;
    }

    protected virtual void Build()
    {
        // The parsed result is written back into m_Text, so every rebuild parses the
        // already-parsed text again.
        m_Text = ParseAndReplaceText(m_Text);
        if (m_Words != null)
        {
            m_Words.Clear();
            m_Words = null;
        }
        // Because the split is on both space and newline, a newline works only as a word gap, not
        // a line break. Two adjacent separators yield an empty word.
        m_Words = new List<string>(m_Text.Split(new char[] { ' ', '\n' }));
        int currentWordsCount = m_Words.Count;
        float accLineLength = 0f;
        float lineIndentation = 0f;
        float currentCharacterSize = 1f;
        float currentWordSpacing = m_WordSpacing;
        float currentLineHeight = m_LineHeight;
        int currentLineIndex = 0;
        // Teardown runs only after a previous build. DetachChildren unparents every word and
        // embedded object before its line is destroyed, so the m_TextObjects entries are not
        // destroyed along with their line.
        if (m_TextMeshes != null)
        {
            foreach (var textMeshGO in m_TextMeshes)
            {
                Destroy(textMeshGO);
            }
            m_TextMeshes.Clear();
            m_TextMeshes = null;
            foreach (var lineGO in m_Lines)
            {
                lineGO.transform.DetachChildren();
                lineGO.transform.parent = null;
                Destroy(lineGO);
            }
            m_Lines.Clear();
        }
        m_TextMeshes = new List<GameObject>();
        // Counting starts at one for the first line, which is created with index 0.
        m_LineCount = 0;
        m_LineCount++;
        GameObject currentLine = NewLine(currentLineIndex);
        for (int i = 0; i < currentWordsCount; ++i)
        {
            bool isBold = false;
            bool isCustomWord = false;
            int customWordIndex = -1;
            GameObject currentTextMeshGO = null;
            string currentWord = m_Words[i];
            if (currentWord.IndexOf('/') == 0)
            {
                currentLineIndex--;
                accLineLength = 0;
                lineIndentation = 0;
                m_LineCount++;
                currentLine = NewLine(currentLineIndex);
            }
            else
            {
                // '^' indents the rest of the current line by four word gaps; the marker is
                // stripped and the word is then handled normally.
                if (currentWord.IndexOf('^') == 0)
                {
                    lineIndentation = 4 * currentWordSpacing;
                    currentWord = currentWord.Substring(1);
                }
                // '#' embeds the m_TextObjects entry at the single digit after it: "#3" uses index
                // 3 and "#12" uses index 1. No object is instantiated for it.
                if (currentWord.IndexOf('#') == 0)
                {
                    isCustomWord = true;
                    customWordIndex = int.Parse(currentWord[1].ToString());
                }
                else
                {
                    // '@' selects the bold prefab and strips the marker; any other word uses the
                    // normal prefab. Both get m_LetterColor through the renderer's material.
                    if (currentWord.IndexOf('@') == 0)
                    {
                        currentWord = currentWord.Substring(1);
                        currentTextMeshGO = (GameObject)GameObject.Instantiate(m_BoldTextPrefab);
                        TextMesh boldTextMesh = currentTextMeshGO.GetComponent<TextMesh>();
                        boldTextMesh.GetComponent<Renderer>().material.color = m_LetterColor;
                        isBold = true;
                    }
                    else
                    {
                        currentTextMeshGO = (GameObject)GameObject.Instantiate(m_NormalTextPrefab);
                        TextMesh normalTextMesh = currentTextMeshGO.GetComponent<TextMesh>();
                        normalTextMesh.GetComponent<Renderer>().material.color = m_LetterColor;
                    }
                }

                if (currentTextMeshGO != null && false == isCustomWord)
                {
                    currentTextMeshGO.transform.parent = currentLine.transform;
                    // The word is placed at the running line length plus the indentation and
                    // scaled by m_CharacterSize.
                    currentTextMeshGO.transform.localPosition = new Vector3(accLineLength + lineIndentation, currentLineIndex * currentLineHeight, 0f);
                    currentTextMeshGO.transform.localScale = (Vector3.one * (m_CharacterSize * currentCharacterSize));
                    TextMesh currentTextMesh = currentTextMeshGO.GetComponent<TextMesh>();
                    currentTextMesh.text = currentWord; 
                    // The running length grows by the word's rendered width plus one word gap.
                    accLineLength += (currentTextMesh.GetComponent<Renderer>().bounds.extents.x * 2) + currentWordSpacing;
                    // If the line would pass the box width, the word moves to a new line at the
                    // break indentation and the length restarts with it. For example, in a
                    // 100-wide box with 80 used, a 30-wide word plus a 5 gap reaches 115, so the
                    // word wraps.
                    if (accLineLength + lineIndentation > m_TextBounds.bounds.extents.x * 2)
                    {
                        currentLineIndex--;
                        accLineLength = 0f;
                        m_LineCount++;
                        currentLine = NewLine(currentLineIndex);
                        lineIndentation = GetLineBreakIndentation();
                        currentTextMeshGO.transform.parent = currentLine.transform;
                        currentTextMeshGO.transform.localPosition = new Vector3(lineIndentation, currentLineIndex * currentLineHeight, 0f);
                        accLineLength += (currentTextMesh.GetComponent<Renderer>().bounds.extents.x * 2) + currentWordSpacing;
                    }
                    // Bold words are shifted by boldTextOffset after placement, and its x also
                    // lengthens the line.
                    if (isBold)
                    {
                        currentTextMeshGO.transform.localPosition += this.boldTextOffset;
                        accLineLength += boldTextOffset.x;
                    }
                    SetClippingShaderOnTextChildren(currentTextMeshGO);
                    m_TextMeshes.Add(currentTextMeshGO);
                }
                else
                {
                    // Embedded objects are moved into the current line, not copied. Their x adds
                    // half their renderer width to the running length and their y adds
                    // m_TextObjectOffsetY. They never cause a wrap.
                    GameObject word = m_TextObjects[customWordIndex];
                    word.transform.parent = currentLine.transform;
                    word.transform.localPosition = new Vector3(accLineLength + word.GetComponent<Renderer>().bounds.extents.x + lineIndentation, (currentLineIndex * currentLineHeight) + m_TextObjectOffsetY, 0f);
                    accLineLength += (word.GetComponent<Renderer>().bounds.extents.x * 2) + currentWordSpacing;
                    SetClippingShaderOnChildren(word);
                }
            }
        }
        // Centering runs after every line exists, since it measures the placed renderers.
        if (m_AlignCenter == true)
        {
            AlignCenter();
        }
    }

    /// <summary>
    /// Creates an empty line object named "Line" plus its index (e.g. "Line-2") under this
    /// transform, at the left edge of m_TextBounds' x extent, and records it in m_Lines for
    /// teardown. AlignCenter keys lines by these names.
    /// </summary>
    protected GameObject NewLine(int lineIndex)
    {
        GameObject line = new GameObject("Line" + lineIndex)
        {
            transform =
            {
                parent = base.transform,
                localPosition = new Vector3(-m_TextBounds.bounds.extents.x, 0f, 0f),
                localEulerAngles = Vector3.zero
            }
        };
        m_Lines.Add(line);
        return line;
    }

    /// <summary>
    /// Shifts each line sideways using the x span of the renderers parented to it. Entries are
    /// keyed by child name, so each child of this transform needs a unique name or Dictionary.Add
    /// throws. NaN marks a line with no measured renderer yet.
    /// </summary>
    protected void AlignCenter()
    {
        Dictionary<string, float> lineLeftX = new Dictionary<string, float>();
        Dictionary<string, float> lineRightX = new Dictionary<string, float>();
        Dictionary<string, Transform> lines = new Dictionary<string, Transform>();
        for (int i = 0; i < base.transform.childCount; i++)
        {
            string key = base.transform.GetChild(i).gameObject.name;
            lineLeftX.Add(key, float.NaN);
            lineRightX.Add(key, float.NaN);
            lines.Add(key, null);
        }
        // Collects spans from both the instantiated words and the embedded objects.
        for (int i = 0; i < m_TextMeshes.Count; i++)
        {
            UpdateAlignCenterLists(m_TextMeshes[i], lineLeftX, lineRightX, lines);
        }
        for (int i = 0; i < m_TextObjects.Count; i++)
        {
            UpdateAlignCenterLists(m_TextObjects[i], lineLeftX, lineRightX, lines);
        }
        // The shift is this object's world x minus m_TextBounds' half-width, minus the center of
        // the line's span. For example, a position of 0, a half-width of 50 and a span centered at
        // -20 move the line by -30. The shift is added to the current position, and lines with no
        // measured renderer are left in place.
        float rightBorder = base.transform.position.x - m_TextBounds.bounds.extents.x;
        for (int i = 0; i < base.transform.childCount; i++)
        {
            string key = base.transform.GetChild(i).gameObject.name;
            if (lines[key] != null)
            {
                float lineCenter = (lineLeftX[key] + lineRightX[key]) / 2f;
                float newX = rightBorder - lineCenter;
                float newY = 0f;
                lines[key].position += new Vector3(newX, newY, 0f);
            }
        }
    }
    
    /// <summary>
    /// Widens the recorded span of the item's parent line: lineLefts keeps the largest bounds.max.x
    /// and lineRights the smallest bounds.min.x seen so far. The IsNaN check is needed because any
    /// comparison with NaN is false. Items without a Renderer are ignored, and the first measured
    /// item records its parent as the line's transform.
    /// </summary>
    protected void UpdateAlignCenterLists(GameObject item, Dictionary<string, float> lineLefts, Dictionary<string, float> lineRights, Dictionary<string, Transform> lines)
    {
        string lineKey = item.transform.parent.gameObject.name;
        Renderer currentItemRenderer = item.GetComponent<Renderer>();
        if (currentItemRenderer != null)
        {
            float newLineLeft = currentItemRenderer.bounds.max.x;
            if (newLineLeft > lineLefts[lineKey] || float.IsNaN(lineLefts[lineKey]))
            {
                lineLefts[lineKey] = newLineLeft;
            }
            float newLineRight = currentItemRenderer.bounds.min.x;
            if (newLineRight < lineRights[lineKey] || float.IsNaN(lineRights[lineKey]))
            {
                lineRights[lineKey] = newLineRight;
            }
            if (lines[lineKey] == null)
            {
                lines[lineKey] = item.transform.parent;
            }
        }
    }

    /// <summary>
    /// Switches the word's TextMesh renderer to the clipping shader, when one is assigned, and
    /// passes the clip band. The color is read before the switch and written back as _Color, so the
    /// letter color set in Build carries over. Top and bottom are world y values sampled now and
    /// are not updated later.
    /// </summary>
    protected void SetClippingShaderOnTextChildren(GameObject textMeshObject)
    {
        // SetClippingShader
        if (textMeshObject != null)
        {
            TextMesh textMesh = textMeshObject.GetComponentInChildren<TextMesh>();
            Renderer renderer = textMesh.gameObject.GetComponent<Renderer>();
            if (textMesh != null && m_ClippingTextMeshShader != null)
            {
                Color color = renderer.material.color;
                renderer.material.shader = m_ClippingTextMeshShader;
                renderer.material.SetColor("_Color", color);
                renderer.material.SetFloat("_PositionTop", m_ClippingShaderTop.position.y);
                renderer.material.SetFloat("_PositionBottom", m_ClippingShaderBottom.position.y);
            }
        }
    }

    /// <summary>
    /// Applies the image clipping shader, with the same top and bottom band, to every renderer
    /// under an embedded object. Reading renderer.material gives each renderer its own material
    /// instance, so shared materials are not changed.
    /// </summary>
    protected void SetClippingShaderOnChildren(GameObject textMeshObject)
    {
        if (textMeshObject != null && m_ClippingImageShader != null)
        {
            Renderer[] renderersArray = textMeshObject.GetComponentsInChildren<Renderer>();
            if (renderersArray != null)
            {
                foreach (Renderer renderer in renderersArray)
                {

                    if (renderer != null && renderer.material != null)
                    {
                        renderer.material.shader = m_ClippingImageShader;
                        renderer.material.SetFloat("_PositionTop", m_ClippingShaderTop.position.y);
                        renderer.material.SetFloat("_PositionBottom", m_ClippingShaderBottom.position.y);
                    }
                }
            }
        }
    }
}
