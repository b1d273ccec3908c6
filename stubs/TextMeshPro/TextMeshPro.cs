// Stands in for TextMeshPro (TMPro): UI text components as plain text state, with bounds estimated from the text and font size.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { Left, Right }

    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        public float fontSize = 36f;
        public bool enableWordWrapping = true;
        public TextAlignmentOptions alignment;

        public string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public void SetText(string text)
        {
            m_text = text;
        }

        // There is no mesh here: bounds always follow the current text.
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
        }

        // About half an em per character and one em per line, centred on the pivot.
        public Bounds bounds
        {
            get
            {
                if (string.IsNullOrEmpty(m_text))
                    return new Bounds(Vector3.zero, Vector3.zero);
                string[] lines = m_text.Split('\n');
                int longest = 0;
                foreach (string line in lines)
                    longest = Mathf.Max(longest, line.Length);
                return new Bounds(Vector3.zero, new Vector3(longest * fontSize * 0.5f, lines.Length * fontSize, 0f));
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
