// Stand-in for the TextMesh Pro plug-in: a UI text, holding its text.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text { get; set; }
    }
}
