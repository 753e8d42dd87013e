/*
 * Places this UI element at the target's screen position, once at Start and again on each Set
 * call.
 */
using UnityEngine;

public class z_RectFollowWorld : MonoBehaviour
{
    public Transform target;

    void Start ()
    {
        Set();
    }

    public void Set ()
    {
        transform.position = Camera.main.WorldToScreenPoint(target.position);
    }
}
