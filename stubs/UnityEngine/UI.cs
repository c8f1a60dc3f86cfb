// Stand-in for Unity's UI components (UnityEngine.UI): their state only, nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public override string Describe() => "Image sprite=" + sprite?.name;
    }

    public class Text : MonoBehaviour
    {
        public string text;
        public override string Describe() => "Text text=" + text;
    }

    public class Slider : MonoBehaviour
    {
        float current;
        public float value { get => current; set => current = Mathf.Clamp(value, 0, 1); }
        public override string Describe() => $"Slider value={value:F3}";
    }
}
