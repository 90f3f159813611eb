/*
 * Relays every pointer click this object receives through the EventSystem to the destination
 * UnityEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ForwardPointerClick : MonoBehaviour, IPointerClickHandler
{
    public UnityEngine.Events.UnityEvent destination;

    public void OnPointerClick(PointerEventData evt)
    {
        destination.Invoke();
    }
}
