/*
 * Moves this object after the mouse, scaled per axis, and publishes its position to VRInputModule.
 * Trigger contacts forward pointer enter and exit, and a left click submits the collider under the
 * cursor.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Extensions/VR Cursor")]
    public class VRCursor : MonoBehaviour
    {
        public float xSens;
        public float ySens;

        private Collider currentCollider;

        // Update is called once per frame
        void Update()
        {
            Vector3 cursorPosition = new Vector3();
            cursorPosition.x = Input.mousePosition.x * xSens;
            // Y gets a fixed -1 offset after scaling; for example, mouse y 400 with ySens 0.005
            // gives 1.
            cursorPosition.y = Input.mousePosition.y * ySens - 1;
            cursorPosition.z = transform.position.z;

            transform.position = cursorPosition;
            VRInputModule.cursorPosition = transform.position;

            // Need a tap for the mobile version
            if (Input.GetMouseButtonDown(0))
            {
                // A click submits only while a collider is being tracked.
                if (currentCollider)
                {
                    VRInputModule.PointerSubmit(currentCollider.gameObject);
                }
            }
        }

        void OnTriggerEnter(Collider other)
        {
            VRInputModule.PointerEnter(other.gameObject);
            currentCollider = other;
        }

        void OnTriggerExit(Collider other)
        {
            VRInputModule.PointerExit(other.gameObject);
            // Only the most recently entered collider is tracked, and any exit clears it.
            currentCollider = null;
        }


    }
}
