using UnityEngine;

/// <summary>
/// Kept across scenes; the ads register their callbacks on its gameObject.
/// </summary>
public class GameMaster : MonoBehaviour
{
    public static GameMaster instance;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
