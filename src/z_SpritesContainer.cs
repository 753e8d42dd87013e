/*
 * Holds the sprite renderers that units and towers fade and swap materials on.
 */
using UnityEngine;

public class z_SpritesContainer : MonoBehaviour
{
    public SpriteRenderer[] sprites;
}
