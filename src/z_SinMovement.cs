/*
 * Bobs each layer up and down on a sine wave around its starting local position, with a separate
 * phase for each layer.
 */
using UnityEngine;

public class z_SinMovement : MonoBehaviour
{
    public float hoverSpeed;
    public float hoverAmplitude;
    public float timeOffset;
    public Transform[] layers;
    Vector3[] startPositions;
    public float[] timeOffsets;

    // Start is called before the first frame update
    void Start()
    {
        startPositions = new Vector3[layers.Length];
        for (int i = 0; i < layers.Length; i++)
        {
            startPositions[i] = layers[i].localPosition;
        }
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < layers.Length; i++)
        {
            // Phase is timeOffset times the index plus that layer's timeOffsets entry, so
            // timeOffsets needs one value per layer. Unscaled time keeps the layers moving when
            // timeScale is 0. With hoverSpeed 2, one full bob takes about 3.14 s.
            layers[i].localPosition = startPositions[i] + new Vector3(0, Mathf.Sin((Time.unscaledTime + timeOffset * i + timeOffsets[i]) * hoverSpeed) * hoverAmplitude, 0);
        }
    }
}
