// Plain stand-in for TextMesh Pro: TextMeshProUGUI, a UI text holding its text and colour; nothing drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        private string mText = "";

        public string text
        {
            get { return mText; }
            set { mText = value ?? ""; }
        }
    }
}
