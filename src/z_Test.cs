/*
 * Pressing Space toggles the renderer between damagedMaterial and the material it started with.
 */
using UnityEngine;

public class z_Test : MonoBehaviour
{
    public SpriteRenderer renderer;
    public Material damagedMaterial;
    public Material cachedMaterial;
    bool damaged;

    void Start ()
    {
        // Read from sharedMaterial before any swap, so toggling back restores the original asset.
        cachedMaterial = renderer.sharedMaterial;
    }

    void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Space)) {
            if (damaged) {                
                renderer.material = cachedMaterial;
            } else if (damaged == false) {
                renderer.material = damagedMaterial;
            }
            damaged = !damaged;
        }    
    }
}
