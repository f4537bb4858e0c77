// Stand-in for TextMeshPro's text components (TMPro.TMP_Text, TextMeshProUGUI, TextMeshPro) and their text
// info: the text is kept as set; rich-text tags are parsed out for the character count, the parsed text
// and the <link> table. Nothing is rendered: sizes are plain estimates from the font size.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{

    /// <summary>One &lt;link="id"&gt;text&lt;/link&gt; of a text.</summary>
    public struct TMP_LinkInfo
    {
        public TMP_Text textComponent;
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;
        internal string id;
        internal string linkText;

        public string GetLinkID() => id ?? string.Empty;
    }

    /// <summary>What the text holds once its rich-text tags are parsed.</summary>
    public class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount;
        public int spriteCount;
        public int linkCount;
        public int lineCount;
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected bool m_isRichText = true;

        [NonSerialized] private string _parsedFrom;
        [NonSerialized] private bool _parsedRich;
        [NonSerialized] private string _parsed = string.Empty;
        [NonSerialized] private TMP_TextInfo _info;

        public virtual string text
        {
            get => m_text;
            set => m_text = value ?? string.Empty;
        }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }

        /// <summary>The colour's alpha.</summary>
        public float alpha
        {
            get => color.a;
            set { var c = color; color = new Color(c.r, c.g, c.b, value); }
        }

        public TMP_TextInfo textInfo { get { Parse(); return _info; } }

        /// <summary>The text with its rich-text tags taken out.</summary>
        public string GetParsedText() { Parse(); return _parsed; }

        /// <summary>Estimate: half the font size per character on the longest line.</summary>
        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (var line in GetParsedText().Split('\n')) longest = Math.Max(longest, line.Length);
                return longest * m_fontSize * 0.5f;
            }
        }

        /// <summary>Estimate: 1.2 font sizes per line.</summary>
        public float preferredHeight => textInfo.lineCount * m_fontSize * 1.2f;

        public Vector2 GetPreferredValues() => new Vector2(preferredWidth, preferredHeight);

        private void Parse()
        {
            if (_info != null && _parsedFrom == m_text && _parsedRich == m_isRichText) return;
            _parsedFrom = m_text;
            _parsedRich = m_isRichText;
            var info = new TMP_TextInfo { textComponent = this };
            var sb = new StringBuilder();
            var links = new List<TMP_LinkInfo>();
            int linkStart = -1, linkCharStart = 0;
            string linkId = null;
            string s = m_text ?? string.Empty;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                int close = c == '<' && m_isRichText ? s.IndexOf('>', i + 1) : -1;
                if (close > i + 1 && s.IndexOf('<', i + 1, close - i - 1) < 0 && IsTagStart(s[i + 1]))
                {
                    string tag = s.Substring(i + 1, close - i - 1);
                    string lower = tag.ToLowerInvariant();
                    if (lower.StartsWith("sprite"))
                    {
                        info.characterCount++;
                        info.spriteCount++;
                    }
                    else if (lower == "br") sb.Append('\n');
                    else if (lower.StartsWith("link"))
                    {
                        int eq = tag.IndexOf('=');
                        linkId = eq < 0 ? string.Empty : tag.Substring(eq + 1).Trim().Trim('"', '\'');
                        linkStart = sb.Length;
                        linkCharStart = info.characterCount;
                    }
                    else if (lower == "/link" && linkId != null)
                    {
                        links.Add(new TMP_LinkInfo
                        {
                            textComponent = this, id = linkId, linkText = sb.ToString(linkStart, sb.Length - linkStart),
                            linkTextfirstCharacterIndex = linkCharStart, linkTextLength = info.characterCount - linkCharStart
                        });
                        linkId = null;
                    }
                    i = close;
                    continue;
                }
                sb.Append(c);
                if (c != '\n' && c != '\r') info.characterCount++;
            }
            _parsed = sb.ToString();
            info.linkInfo = links.ToArray();
            info.linkCount = links.Count;
            info.lineCount = _parsed.Length == 0 ? 0 : _parsed.Split('\n').Length;
            _info = info;
        }

        private static bool IsTagStart(char c) => char.IsLetter(c) || c == '/' || c == '#';
    }

    /// <summary>TMP text on a UI canvas.</summary>
    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>TMP text in the 3D world.</summary>
    public class TextMeshPro : TMP_Text { }

    public static class TMP_TextUtilities
    {
        /// <summary>
        /// Set by the host to say which link of a text lies under a screen point (nothing is laid out
        /// here to find it); when unset, no link is ever hit.
        /// </summary>
        public static Func<TMP_Text, Vector3, int> hostLinkAt;

        /// <summary>Index into text.textInfo.linkInfo of the link under <paramref name="position"/>, or -1.</summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            if (text == null || hostLinkAt == null) return -1;
            int i = hostLinkAt(text, position);
            return i >= 0 && i < text.textInfo.linkCount ? i : -1;
        }
    }
}
