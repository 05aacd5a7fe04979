// Plain stand-in for TextMesh Pro: TextMeshProUGUI, a UI text holding its text and colour; nothing drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        private string mText = "";
        private Color mColor = Color.white;

        public string text
        {
            get { return mText; }
            set { mText = value ?? ""; }
        }

        public Color color
        {
            get { return mColor; }
            set { mColor = value; }
        }
    }
}
