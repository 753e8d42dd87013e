/*
 * Wraps SceneManager.LoadScene as a public instance method taking a scene name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class z_SceneLoader : MonoBehaviour
{
    public void LoadScene (string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
