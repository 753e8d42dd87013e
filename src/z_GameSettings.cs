/*
 * Holds game tuning values in an asset created from the Custom/GameSettings menu. Towers and units
 * read it through the game manager when they start and copy its numbers into their own fields.
 */
using UnityEngine;

[CreateAssetMenu(fileName="GameSettings", menuName="Custom/GameSettings")]
public class z_GameSettings : ScriptableObject
{
    public float castleHp;
    public float[] failDamagedLevels;
    public float[] cooldownDelays;

    public float chargeSpeed1;
    public float chargeSpeed2;
    public float chargeSpeed3;

    public Vector2 aiWaitRange;
    public float[] aiLevelProbabilities;

    public float towerHp;
    public float towerDamage;
    public float towerMainDamage;
    public float towerShootDelay;

    public float unitDamage1;
    public float unitDamage2;
    public float unitDamage3;

    public float unitHealth1;
    public float unitHealth2;
    public float unitHealth3;

    public float unitSpeed1;
    public float unitSpeed2;
    public float unitSpeed3;

    /// <summary>
    /// Indexed by unit level minus one, so it needs one entry per level up to 3.
    /// </summary>
    public float[] unitAnimSpeeds;

    /// <summary>
    /// Copied into the audio source volumes of towers and units at startup.
    /// </summary>
    public float musicVolume = 1f;
    public float soundVolume = .7f;
}
