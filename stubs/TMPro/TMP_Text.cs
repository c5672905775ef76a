// Small working replacement for TextMesh Pro: the text component as a plain component.
namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public string text { get; set; }
    }
}
