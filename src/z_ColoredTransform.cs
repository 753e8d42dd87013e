/*
 * Marks this transform in the editor with a wire sphere gizmo of colour clr.
 */
using UnityEngine;

public class z_ColoredTransform : MonoBehaviour
{
    public Color clr;
    public float radius = 0.1f;

    private void OnDrawGizmos()
    {
        Gizmos.color = clr;
        Gizmos.DrawWireSphere(transform.position, radius);
    }
}
