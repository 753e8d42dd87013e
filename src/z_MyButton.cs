/*
 * Turns a UI pointer press into a repeating hold signal: holdEvent fires on press and then every
 * LateUpdate while buttonPressed stays true, and releaseEvent fires once on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class z_MyButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public bool buttonPressed;
    public UnityEvent holdEvent;
    public UnityEvent releaseEvent;

    public void OnPointerDown (PointerEventData eventData)
    {
        holdEvent.Invoke();
        buttonPressed = true;
    }

    public void OnPointerUp (PointerEventData eventData)
    {
        buttonPressed = false;
        releaseEvent.Invoke();
    }

    void LateUpdate ()
    {
        if (buttonPressed) {
            holdEvent.Invoke();
        }
    }
}
