/*
 * Invokes myEvent when this collider is clicked and myEventUp on release.
 */
using UnityEngine;
using UnityEngine.Events;

public class z_ColliderButton : MonoBehaviour
{
    public UnityEvent myEvent;
    public UnityEvent myEventUp;

    public void OnMouseDown()
    {
        myEvent.Invoke();
    }
    public void OnMouseUp()
    {
        myEventUp.Invoke();
    }
}
