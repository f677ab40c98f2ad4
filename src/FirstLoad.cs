/*
 * Waits 0.4 seconds after Start, then loads the main scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FirstLoad : MonoBehaviour
{
    void Start()
    {
        Invoke("Load",0.4f);
    }
    void Load(){
        SceneManager.LoadScene("main");
    }
}
