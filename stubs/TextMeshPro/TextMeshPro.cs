// Plain stand-in for TextMesh Pro: TextMeshPro, a 3D text holding its text and colour; nothing drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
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
