/*
 * On start, hands control to the Loader to show HomeScene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BootScene : MonoBehaviour
{
    void Start()
    {
        Loader.instance.Show("HomeScene");
    }

}
