using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.beltelor.LORVARELLib.Components {
  public class UIClickForwarder : MonoBehaviour, IPointerClickHandler {
    public readonly Subject<Unit> onClick = new Subject<Unit>();

    public void OnPointerClick(PointerEventData eventData) { onClick.push(Unit._); }
  }
}
