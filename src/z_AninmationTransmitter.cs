/*
 * Relays Attack calls to the z_Unit found on its root object at Start.
 */
using UnityEngine;

public class z_AninmationTransmitter : MonoBehaviour
{
    z_Unit unit;

    void Start()
    {
        unit = transform.root.GetComponent<z_Unit>();
    }

    public void Attack()
    {
        unit.Attack();
    }
}
