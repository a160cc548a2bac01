using UnityEngine;
using UnityEngine.UI;

namespace Coffee.UIExtensions
{
    /// <summary>
    /// A raw image that shows a capture of the screen.
    /// </summary>
    public class UIEffectCapturedImage : RawImage
    {
        /// <summary>
        /// Takes the screen into this image's texture.
        /// </summary>
        public void Capture()
        {
            texture = ScreenCapture.CaptureScreenshotAsTexture();
        }
    }
}
