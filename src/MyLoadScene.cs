/*
 * Loads a scene by name when a UI event or other caller invokes it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MyLoadScene : MonoBehaviour
{
    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
