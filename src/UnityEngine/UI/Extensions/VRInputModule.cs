using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// Input for the VR cursor: it keeps the cursor's position and sends the pointer and submit
    /// events to the object under it.
    /// </summary>
    public class VRInputModule : BaseInputModule
    {
        public static Vector3 cursorPosition;

        public static void PointerEnter(GameObject obj)
        {
            ExecuteEvents.Execute(obj, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
        }

        public static void PointerExit(GameObject obj)
        {
            ExecuteEvents.Execute(obj, new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
        }

        public static void PointerSubmit(GameObject obj)
        {
            ExecuteEvents.Execute(obj, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        }
    }
}
