/*
 * On start, loads the scene at build index 1 additively in the background.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashManager : MonoBehaviour {
    void Start ()
    {
        SceneManager.LoadSceneAsync(1, LoadSceneMode.Additive);
	}
	
}
