// Stand-in for TextMeshPro's text components: they hold their text only (plain stand-in, not the package's code).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string _text = "";

        public virtual string text
        {
            get => _text;
            set
            {
                _text = value;
                SetVerticesDirty();
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    // The 3D text: on a plain Transform it is never UI-hit.
    public class TextMeshPro : TMP_Text
    {
    }
}
