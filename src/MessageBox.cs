/*
 * Both buttons hide the box by deactivating its GameObject; Start does nothing.
 */
using UnityEngine;


public class MessageBox : MonoBehaviour {

    // Use this for initialization
    void Start () {
    }

    public void btnOk () {
        gameObject.SetActive(false);
    }

    public void btnBack () {
        gameObject.SetActive(false);
    }
}
