// Stands in for TextMesh Pro's TMP_Text: a blank UI text keeping its text, font size and font.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected TMP_FontAsset m_fontAsset;

        public string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public TMP_FontAsset font
        {
            get { return m_fontAsset; }
            set { m_fontAsset = value; }
        }
    }
}
