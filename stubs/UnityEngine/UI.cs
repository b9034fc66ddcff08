// Stand-in for Unity's UI and event system: components that hold what the game sets, and the click
// that the host sends with Engine.click.
namespace UnityEngine.EventSystems {
  public class PointerEventData {}

  public interface IPointerClickHandler {
    void OnPointerClick(PointerEventData eventData);
  }
}

namespace UnityEngine.UI {
  public class Image : MonoBehaviour {
    public Sprite sprite;
  }

  public class Text : MonoBehaviour {
    public string text;
    public Color color;
  }

  public class ScrollRect : MonoBehaviour {}
}
