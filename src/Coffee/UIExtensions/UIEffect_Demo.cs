/*
 * Button and event handlers for a demo scene: they set the global time scale and open, close or
 * capture an Animator-driven panel through triggers, and switch on an assigned RectMask2D at
 * start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Coffee.UIExtensions
{
    /// <summary>
    /// UI effect demo
    /// </summary>
    public class UIEffect_Demo : MonoBehaviour
    {
        [SerializeField]
        private RectMask2D mask =null;

        // Use this for initialization
        void Start()
        {
            if (mask)mask.enabled = true;
        }

        public void SetTimeScale(float scale)
        {
            Time.timeScale = scale;
        }

        public void Open(Animator anim)
        {
            // Passing true finds the capture component while the panel is still inactive, which it
            // is until the SetActive below, so the image is captured before the panel is shown.
            anim.GetComponentInChildren<UIEffectCapturedImage>(true).Capture();
            anim.gameObject.SetActive(true);
            anim.SetTrigger("Open");
        }

        public void Close(Animator anim)
        {
            anim.SetTrigger("Close");
        }

        public void Capture(Animator anim)
        {
            anim.GetComponentInChildren<UIEffectCapturedImage>().Capture();
            anim.SetTrigger("Capture");
        }
    }
}
