// Stand-in for TextMeshPro's UI text (TMPro): TMP_Text and TextMeshProUGUI keep their text and
// colour (colour from Graphic). Nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        public virtual string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}
