// Stand-in for TextMesh Pro's text components (TMP_Text, TextMeshPro, TextMeshProUGUI): the text is kept, nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        [SerializeField] private string m_text = "";

        public string text { get => m_text; set => m_text = value; }

        public void SetText(string sourceText, bool syncTextInputBox = true) => text = sourceText;
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
