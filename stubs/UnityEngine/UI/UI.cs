// Plain stand-in for Unity UI: Image, Button and Slider hold their state; a click is the host calling
// the method that the scene's button would call.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
    }

    public class Button : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Slider : Behaviour
    {
        public float value { get; set; }
    }
}
