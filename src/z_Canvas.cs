/*
 * Publishes the most recently awakened canvas through a static field.
 */
using UnityEngine;
using UnityEngine.UI;

public class z_Canvas : MonoBehaviour
{
    public static z_Canvas instance = null;

    void Awake()
    {
        instance = this;
    }
}
