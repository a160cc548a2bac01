using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Opens the game's scenes. Kept across scenes, so every scene can reach it.
/// </summary>
public class Loader : MonoBehaviour
{
    public static Loader instance;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void Show(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
