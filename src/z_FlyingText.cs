/*
 * Shows text on screen starting at the screen projection of a world point. The text rises by speed
 * per unscaled second and is removed after one real second, so it keeps moving and expires even
 * while time is paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class z_FlyingText : MonoBehaviour
{
    public Vector3 startWorldPosition;
    public float speed;
    
    public string text;

    void Start()
    {
        transform.position = Camera.main.WorldToScreenPoint(startWorldPosition);
        GetComponent<Text>().text = text;

        StartCoroutine(nameof(DestroyDelay));
    }

    IEnumerator DestroyDelay()
    {
        yield return new WaitForSecondsRealtime(1f);
        Destroy(this.gameObject);
    }

    private void LateUpdate()
    {
        transform.Translate(Vector3.up * speed * Time.unscaledDeltaTime);
    }
}
