// Stand-in for Unity's UI components: plain holders of what is set.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour { public string text = ""; }
    public class Image : MonoBehaviour { public Sprite sprite; public float fillAmount = 1; }
    public class Slider : MonoBehaviour { public float value; }
    public class Toggle : MonoBehaviour { public bool isOn; public bool interactable = true; }
    public class InputField : MonoBehaviour { public string text = ""; }
}
