// Stand-in for Unity's UI (UnityEngine.UI): Graphic with its colour, Image, Text, and Button with
// interactable and targetGraphic. Nothing is drawn; the host reads the values.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
    }

    public class Button : Selectable { }
}
