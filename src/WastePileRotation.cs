/*
 * Spins the attached RectTransform around the world Z axis at rotationDegreesPerSecond, taking the
 * direction each frame from the gameplay manager's clockwiseTurn flag.
 */
using UnityEngine;

public class WastePileRotation : MonoBehaviour
{
    GamePlayManager gameplayManager;
    RectTransform rt;

    public float rotationDegreesPerSecond = 45;

    // Use this for initialization
    void Start ()
    {
        rt = GetComponent<RectTransform>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Looked up every frame until the manager exists, so start-up order does not matter.
        if (gameplayManager == null)
        {
            gameplayManager = GamePlayManager.instance;
        }

        if (rt != null && gameplayManager != null)
        {
            rt.Rotate(0f, 0f, rotationDegreesPerSecond * Time.deltaTime * (gameplayManager.clockwiseTurn ? 1 : -1), Space.World);
        }
    }
}
