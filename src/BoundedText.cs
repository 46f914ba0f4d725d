/*
 * Keeps a TextMesh's text inside the world bounds of a BoxCollider on the same object, when there
 * is one, by lowering characterSize and optionally wrapping the text into lines first. Text
 * arrives through UpdateText, or is set on the TextMesh directly and caught by LateUpdate. Both
 * paths restore the default character size and call Refresh, which measures with a
 * TextSizeCalculator and records the fitted text in m_CurrentText. Wrapping splits on spaces and
 * dashes, or into single characters for the codes in SPECIAL_LANGUAGES, with punctuation kept on
 * the preceding character. Initialize must run before any fitting happens; Start, UpdateText and
 * SetTextColor each call it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using TelraTia.Extensions;

[RequireComponent (typeof(TextMesh))]
public class BoundedText : MonoBehaviour
{
    /// <summary>
    /// Language codes whose text is wrapped per character instead of per space-separated word;
    /// matching against them is exact and case-sensitive.
    /// </summary>
    protected static readonly List<string> SPECIAL_LANGUAGES = new List<string>
    {
        "ZH",
        "ZH-HANT"
    };

    /// <summary>
    /// WARNING: This MultilineType enum cannot exceed two possible values, else the multiline result
    /// will fail. 
    /// </summary>
    public enum eMultilineType
    {
        DEFAULT = 0,
        SPECIAL_LANGUAGE = 1
    };

    /// <summary>
    /// Lower bound for characterSize while shrinking; neither the multiline step loop nor the width
    /// scaling goes below it.
    /// </summary>
    public float m_CharacterSizeMin = 0.02f;
    /// <summary>
    /// Amount subtracted from characterSize on each multiline retry; with the defaults a size of
    /// 1.2 goes 1.2, 0.7, 0.2, then clamps to 0.02 and the loop stops.
    /// </summary>
    public float m_MultilineCharacterSizeStep = 0.5f;

    public bool m_IsMultiline = false;
    /// <summary>
    /// When true, Initialize skips applying m_TextColor, so the color the material or mesh already
    /// has is kept.
    /// </summary>
    public bool m_IgnoreTextColor = false;
    public eMultilineType m_MultilineStatus = eMultilineType.DEFAULT;
    [SerializeField]
    [Tooltip("Ignore the '-' character to split words when resizing. Useful if you want to display a negative number")]
    protected bool m_MultilineIgnoreDashes = false;
    public Color m_TextColor = Color.black;
    TextSizeCalculator m_TextSizeCalculator ;
    TextMesh m_TextMesh ;
    /// <summary>
    /// Size restored before each refit, so shrinking always starts from it rather than from the
    /// previous, already reduced size; captured from the TextMesh on first Initialize.
    /// </summary>
    float m_DefaultCharacterSize;
    /// <summary>
    /// Text as it was after the last Refresh, including any line breaks inserted by wrapping;
    /// LateUpdate compares against it to spot outside edits.
    /// </summary>
    string m_CurrentText;
    bool m_IsInitialize;

    /// <summary>
    /// A new value takes effect at the next text change, when the size is reset before refitting.
    /// </summary>
    public float DefaultCharacterSize
    {
        get { return m_DefaultCharacterSize; }
        set { m_DefaultCharacterSize = value; }
    }

    public string CurrentText
    {
        get { return m_CurrentText; }
    }

    protected virtual void Start()
    {
        Initialize();
    }

    protected virtual void OnDestroy()
    {
        m_TextSizeCalculator = null;
    }

    /// <summary>
    /// Catches text assigned to the TextMesh by other code: any difference from the last fitted
    /// text resets the size and refits, and Refresh then stores the new text, so this runs once per
    /// change.
    /// </summary>
    void LateUpdate()
    {
        if (m_CurrentText != m_TextMesh.text)
        {
            if (m_DefaultCharacterSize != m_TextMesh.characterSize)
            {
                m_TextMesh.characterSize = m_DefaultCharacterSize;
            }
            Refresh();
        }
    }

    public virtual void UpdateText(string text)
    {
        Initialize();

        // Compared with the mesh's current text, which after wrapping holds inserted line breaks,
        // so passing the same unwrapped string again still refits.
        if (text == m_TextMesh.text)
        {
            return;
        }

        // Resetting first matters: Refresh only ever shrinks, so without it each new text would
        // start from the previous text's reduced size.
        if (m_DefaultCharacterSize != m_TextMesh.characterSize)
        {
            m_TextMesh.characterSize = m_DefaultCharacterSize;
        }

        m_TextMesh.text = text;

        Refresh();
    }

    public void SetTextColor(Color newTextColor, bool useMaterialColor = true)
    {
        Initialize();
        
        m_TextColor = newTextColor;

        // In Unity, Renderer.material gives this renderer its own material instance, so the color
        // change affects only this object; otherwise TextMesh.color is set instead.
        if (useMaterialColor)
        {
            GetComponent<Renderer>().material.color = m_TextColor;
        }
        else
        {
            m_TextMesh.color = m_TextColor;
        }
    }

    /// <summary>
    /// Refits without resetting characterSize, so it can only keep or further shrink the current
    /// size, never restore it.
    /// </summary>
    public void ForceRefresh()
    {
        Refresh();
    }

    protected virtual string ParseAndReplaceText(string text)
    {
        return text;
    }

    protected void Refresh()
    {
        // can happen if calling UpdateText before it's initialized
        if(m_TextMesh == null)
        {
            return;
        }

        Bounds boundingBox;
        BoxCollider boxCollider = GetComponent<BoxCollider>();
        // Without a BoxCollider no resizing happens; only m_CurrentText is updated.
        if (boxCollider != null)
        {
            boundingBox = boxCollider.bounds;

            if (!boxCollider.gameObject.activeInHierarchy)
            {
                // When bounding box in an hidden GameObject, the visible bouding box is not calculated by Unity
                // In this case we have to scale manually our bouding box
                Transform parentTransform = boxCollider.transform.parent;
                Vector3 size = boxCollider.size;
                while (parentTransform != null)
                {
                    size = size.Mul(parentTransform.transform.localScale);
                    parentTransform = parentTransform.transform.parent;
                }
                boundingBox = new Bounds(transform.parent.InverseTransformPoint(boxCollider.transform.localPosition + boxCollider.center), size);
            }

            // Angles are saved here and restored after fitting, so the object keeps its original
            // orientation once measuring is done.
            Vector3 parentRotation = m_TextMesh.transform.eulerAngles;
            // ensuring that we will resize our text with the right rotation
            m_TextMesh.transform.eulerAngles = Vector3.zero;

            if (m_IsMultiline == true)
            {
                // The unwrapped text is kept so each retry wraps from the original, not from text
                // that already holds line breaks from the previous attempt.
                string textSave = m_TextMesh.text;
                // Set before wrapping because SplitWords and NewLineTreatment switch on it.
                m_MultilineStatus = IsSpecialLanguage() ? eMultilineType.SPECIAL_LANGUAGE : eMultilineType.DEFAULT;
                m_TextMesh.text = ResolveMultilineTextSize(m_TextMesh.text, boundingBox.size.x);
                // Shrinks step by step while the wrapped block is taller than the box; each step
                // calls Reset on the calculator and rewraps at the smaller size, where more words
                // fit per line. It stops at m_CharacterSizeMin even if the text still overflows.
                while (boundingBox.size.y < m_TextSizeCalculator.Height && m_TextMesh.characterSize > m_CharacterSizeMin)
                {
                    // Restore original text
                    m_TextMesh.text = textSave;
                    m_TextMesh.characterSize = Mathf.Max(m_TextMesh.characterSize - m_MultilineCharacterSizeStep, m_CharacterSizeMin);
                    m_TextSizeCalculator.Reset();
                    m_TextMesh.text = ResolveMultilineTextSize(m_TextMesh.text, boundingBox.size.x);
                }

                // Wrapping leaves a word wider than the line unbroken, so width can still
                // overflow; the size is then scaled by box width over measured width, e.g. box 4,
                // width 5, size 0.5 becomes 0.4, and it never drops below the minimum.
                float scaleFactor = boundingBox.size.x / m_TextSizeCalculator.Width;
                if (scaleFactor < 1.0f)
                {
                    m_TextMesh.characterSize = Mathf.Clamp(m_TextMesh.characterSize * scaleFactor, m_CharacterSizeMin, m_TextMesh.characterSize);
                }
            }
            else
            {
                // Mono line resize
                float scaleFactor = boundingBox.size.x / m_TextSizeCalculator.Width;
                // Single-line text is only scaled proportionally: box width 3 against width 6
                // halves the size, while text that already fits keeps its size.
                if (scaleFactor < 1.0f)
                {
                    m_TextMesh.characterSize = Mathf.Clamp(m_TextMesh.characterSize * scaleFactor, m_CharacterSizeMin, m_TextMesh.characterSize);
                }
            }

            m_TextMesh.transform.eulerAngles = parentRotation;
        }

        // Recorded even when no collider exists, so LateUpdate does not keep refitting the same
        // text.
        m_CurrentText = m_TextMesh.text;
    }

    /// <summary>
    /// Both dispatchers read m_MultilineStatus, which Refresh sets from the current language just
    /// before wrapping.
    /// </summary>
    string[] SplitWords(string input)
    {
        switch (m_MultilineStatus)
        {
            case eMultilineType.SPECIAL_LANGUAGE:
                return SpecialLanguageSplitWords(input);
            default:
                return DefaultSplitWords(input);
        }
    }

    string NewLineTreatment(string input)
    {
        switch (m_MultilineStatus)
        {
            case eMultilineType.SPECIAL_LANGUAGE:
                return SpecialLanguageNewLineTreatment(input);
            default:
                return DefaultNewLineTreatment(input);
        }
    }

    /// <summary>
    /// Runs once; the flag is set before anything else so the nested call from SetTextColor back
    /// into Initialize returns at once instead of recursing. The TextMesh's characterSize at this
    /// moment becomes the default that every refit restores.
    /// </summary>
    private void Initialize()
    {
        if (m_IsInitialize == false)
        {
            m_IsInitialize = true;
            m_TextMesh = GetComponent<TextMesh>();
            m_DefaultCharacterSize = m_TextMesh.characterSize;
            m_CurrentText = m_TextMesh.text;

            m_TextSizeCalculator = new TextSizeCalculator(m_TextMesh);
            Refresh();
            if (!m_IgnoreTextColor)
            {
                SetTextColor(m_TextColor);
            }
        }
    }

    /// <summary>
    /// Greedy wrap: words join the current line while its measured width stays within lineLength,
    /// and a word that would exceed it starts a new line. Unless m_MultilineIgnoreDashes is set,
    /// words are also split on '-', so a hyphenated word can break after a dash, which stays at the
    /// end of the first line. A word wider than lineLength gets a line to itself and is not broken
    /// further.
    /// </summary>
    string ResolveMultilineTextSize(string input, float lineLength)
    {
        // Resize only if necessary
        if (m_TextSizeCalculator.Width < lineLength)
        {
            return input;
        }

        string[] words = SplitWords(input);

        // Upcoming multiline text
        string textOutput = string.Empty;

        string line = string.Empty;
        foreach (string word in words)
        {
            // Separator before the next word: a space for default wrapping, nothing for special
            // languages, and nothing when the line is still empty.
            string test = NewLineTreatment(line);
            string[] wordElements = m_MultilineIgnoreDashes ? new string[] { word } : word.Split(new char[] { '-' });
            int currentWordElement = 0;
            foreach (string wordElement in wordElements)
            {
                if (currentWordElement > 0)
                {
                    test += "-";
                }
                test += wordElement;
                // Example with room for 'well-known' but not 'well-known fact': the pieces 'well'
                // and 'known' both fit, then 'well-known fact' overflows, so 'well-known' is
                // flushed with a newline and 'fact' starts the next line.
                if (m_TextSizeCalculator.GetTextWidth(test) > lineLength)
                {
                    if (line != string.Empty)
                    {
                        textOutput += line + "\n";
                    }
                    line = wordElement;
                    if (wordElements.Length > 1 && currentWordElement != (wordElements.Length - 1))
                    {
                        line += "-";
                    }
                }
                else
                {
                    line = test;
                }
                currentWordElement++;
            }
        }
        // The last line is appended without a trailing newline.
        textOutput += line;
        return textOutput;
    }

    string[] DefaultSplitWords(string input)
    {
        return input.Split(new char[] { ' ' });
    }

    string DefaultNewLineTreatment(string input)
    {
        return input == string.Empty ? string.Empty : input + " ";
    }

    bool IsSpecialLanguage()
    {
        // The current system language's code is looked up through LocalizationManager and matched
        // against SPECIAL_LANGUAGES.
        string code = LocalizationManager.Instance.GetLanguageCodeFromSystemLanguage(LocalizationManager.Instance.CurrentSystemLanguage, string.Empty);
        return SPECIAL_LANGUAGES.Contains(code);
    }

    /// <summary>
    /// Splits the trimmed text into one entry per character, except that a character in
    /// LocalizationManager's punctuation set is appended to the previous entry, so punctuation
    /// never starts a wrapped line. Example with ',' in the set: "ab,c" gives "a", "b,", "c".
    /// Punctuation at the very start has no previous entry and stays on its own. If the language is
    /// no longer special, space splitting is used instead.
    /// </summary>
    string[] SpecialLanguageSplitWords(string input)
    {
        string[] returnValues = null;
        if (IsSpecialLanguage())
        {
            int u;
            int v = 0;
            input = input.Trim();
            returnValues = new string[input.Length];
            bool isPunctionCharacter;
            char[] punctuationCaracters = LocalizationManager.Instance.SpecialLanguagesPunctuation;
            for (u = 0; u != returnValues.Length; ++u)
            {
                isPunctionCharacter = false;
                for (int i = 0; i < punctuationCaracters.Length; ++i)
                {
                    if (input[u] == punctuationCaracters[i])
                    {
                        if (v > 0)
                        {
                            returnValues[v - 1] += input[u];
                            isPunctionCharacter = true;
                        }
                        break;
                    }
                }
                if (!isPunctionCharacter)
                {
                    returnValues[v] = input[u].ToString();
                    ++v;
                }
            }
            // remove "garbage" values set to null
            if (v != returnValues.Length)
            {
                Array.Resize(ref returnValues, v);
            }
        }
        else
        {
            returnValues = DefaultSplitWords(input);
        }
        return returnValues;
    }

    /// <summary>
    /// Special languages join characters with no separator, so wrapping can break between any two
    /// of them; otherwise a space is added as in default wrapping.
    /// </summary>
    public string SpecialLanguageNewLineTreatment(string input)
    {
        string returnValue;
        if (IsSpecialLanguage())
        {
            returnValue = input;
        }
        else
        {
            returnValue = DefaultNewLineTreatment(input);
        }
        return returnValue;
    }
}
