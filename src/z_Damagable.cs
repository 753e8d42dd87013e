/*
 * Base for damageable things: Damage subtracts hp and calls the overridable Kill at or below zero.
 */
using UnityEngine;

public class z_Damagable : MonoBehaviour
{
    public float hp = 100;

    public Lane lane;
    public Team team;

    public virtual void Damage(float f)
    {
        hp -= f;
        if (hp <= 0)
        {
            Kill();
        }
    }
    public virtual void Kill()
    {
        hp = 0;
    }
}
