// Stand-in for the TextMesh Pro plug-in: a text in the world, holding its text and alpha.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text { get; set; }

        public float alpha { get; set; } = 1;
    }
}
