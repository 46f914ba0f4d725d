/*
 * Shows a long string as a column of BUIText blocks, each at most m_MaxCharactersPerBlock
 * characters unless a single line is longer. Setting Value destroys the old blocks, splits the
 * text at line breaks into new blocks, clones the template for each one, forces a layout rebuild
 * and then raises LayoutCompleted. Everything happens in the one setter call, so listeners can
 * read final sizes.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
#endregion

namespace TelraTia.BelnoTra
{
    /// <summary>
    /// Shows a long text (credits, help) as a column of texts, one a block of lines, since a single
    /// UI text has a limit on the characters it can draw. Raises LayoutCompleted once the blocks are
    /// laid out.
    /// </summary>
    public class BUITextContent : UIBehaviour, IBUIElement
    {
        #region Events
        public event Action LayoutCompleted
        {
            add { m_LayoutCompleted += value; }

            remove { m_LayoutCompleted -= value; }
        }
        #endregion

        #region Properties
        public string Value
        {
            get { return m_Value; }

            set { SetValue(value); }
        }
        #endregion

        #region Fields
        private const char LINE_SEPARATOR = '\n';

        [SerializeField]
        private BUIText m_TextTemplate = null;
        /// <summary>
        /// Limit on a block's characters, counting the newlines that join its lines. A single line
        /// longer than this still becomes one block on its own.
        /// </summary>
        [SerializeField]
        private int m_MaxCharactersPerBlock = 10000;

        private string m_Value = string.Empty;
        private readonly List<BUIText> m_Blocks = new List<BUIText>();

        private event Action m_LayoutCompleted = null;
        #endregion

        #region Methods
        protected override void Awake()
        {
            base.Awake();

            if (m_TextTemplate != null)
            {
                // The template is hidden so that only its clones show; each clone is activated
                // when it is created.
                m_TextTemplate.gameObject.SetActive(false);
            }
        }

        private static IList<string> SplitIntoBlocks(string value, int maxCharacters)
        {
            var blocks = new List<string>();
            var builder = new StringBuilder();

            foreach (string line in value.Split(LINE_SEPARATOR))
            {
                // Flushes the block when the next line and its separator would not fit. With a
                // limit of 10, "abcd" then "efgh" gives 4+4+1=9 and stays together; "ij" would
                // then give 9+2+1=12, so "abcd\nefgh" is emitted and "ij" starts a new block.
                if (builder.Length > 0 && builder.Length + line.Length + 1 > maxCharacters)
                {
                    blocks.Add(builder.ToString());
                    builder.Length = 0;
                }

                // A separator is added only when the builder holds text, so a leading empty line
                // leaves no trace in the block.
                if (builder.Length > 0)
                {
                    builder.Append(LINE_SEPARATOR);
                }

                builder.Append(line);
            }

            if (builder.Length > 0)
            {
                blocks.Add(builder.ToString());
            }

            return blocks;
        }

        private void ClearBlocks()
        {
            for (int i = 0; i < m_Blocks.Count; ++i)
            {
                if (m_Blocks[i] != null)
                {
                    m_Blocks[i].gameObject.SetActive(false);
                    // Deactivated first because Destroy takes effect only at frame end; inactive
                    // children drop out of the immediate layout rebuild in SetValue.
                    Destroy(m_Blocks[i].gameObject);
                }
            }

            m_Blocks.Clear();
        }

        private BUIText CreateBlock(string value)
        {
            BUIText block;

            if (m_TextTemplate != null)
            {
                // Clones keep the template's style and are parented without keeping their world
                // position.
                block = Instantiate(m_TextTemplate, transform, false);
                block.gameObject.SetActive(true);
            }
            else
            {
                // With no template, a bare BUIText on a new RectTransform object is used, with
                // default text settings.
                var obj = new GameObject("Text", typeof(RectTransform));
                obj.transform.SetParent(transform, false);
                block = obj.AddComponent<BUIText>();
            }

            block.Value = value;

            return block;
        }

        private void SetValue(string value)
        {
            // Null is stored as empty. No blocks are then created, but the layout still rebuilds
            // and LayoutCompleted still fires.
            m_Value = value ?? string.Empty;

            ClearBlocks();

            if (m_Value.Length > 0)
            {
                // A configured limit below 1 is raised to 1.
                IList<string> blocks = SplitIntoBlocks(m_Value, Mathf.Max(1, m_MaxCharactersPerBlock));

                for (int i = 0; i < blocks.Count; ++i)
                {
                    m_Blocks.Add(CreateBlock(blocks[i]));
                }
            }

            RectTransform rect = transform as RectTransform;
            if (rect != null)
            {
                // Rebuilt immediately so block sizes are final when LayoutCompleted fires within
                // this same call.
                LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
            }

            if (m_LayoutCompleted != null)
            {
                m_LayoutCompleted();
            }
        }
        #endregion
    }
}
