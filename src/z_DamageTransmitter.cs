/*
 * Passes damage on to a castle through SendMessage, leaving its own hp untouched.
 */
using UnityEngine;

public class z_DamageTransmitter : z_Damagable
{
    public z_Castle castle;

    public override void Damage(float f)
    {
        castle.SendMessage("Damage", f);
    }
}
