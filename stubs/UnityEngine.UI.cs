// Stand-in for Unity's UI and EventSystems: graphics whose mesh is a quad of their rect, rebuilt
// through their mesh effects when their vertices are marked dirty, the UI components the game uses,
// and the events that reach a GameObject's handlers.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Vector2 uv1;
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        List<UIVertex> vertices = new List<UIVertex>();
        List<int> indices = new List<int>();

        public int currentVertCount { get { return vertices.Count; } }
        public void Clear() { vertices.Clear(); indices.Clear(); }
        public void AddVert(UIVertex v) { vertices.Add(v); }
        public void AddTriangle(int a, int b, int c) { indices.AddRange(new[] { a, b, c }); }
        public void PopulateUIVertex(ref UIVertex v, int i) { v = vertices[i]; }

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            indices.ForEach(i => stream.Add(vertices[i]));
        }

        public void AddUIVertexTriangleStream(List<UIVertex> stream)
        {
            foreach (var v in stream)
            {
                indices.Add(vertices.Count);
                vertices.Add(v);
            }
        }
    }

    public class Graphic : UIBehaviour
    {
        /// <summary>The triangle list of the last rebuild.</summary>
        public List<UIVertex> mesh = new List<UIVertex>();
        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        /// <summary>
        /// This rebuilds the mesh at once, whereas Unity only marks it dirty and rebuilds in the
        /// canvas update. The quad here also ignores the graphic's text or sprite.
        /// </summary>
        public void SetVerticesDirty()
        {
            var vh = new VertexHelper();
            Rect r = rectTransform.rect;
            vh.AddVert(new UIVertex { position = new Vector3(r.xMin, r.yMin, 0) });
            vh.AddVert(new UIVertex { position = new Vector3(r.xMin, r.yMax, 0) });
            vh.AddVert(new UIVertex { position = new Vector3(r.xMax, r.yMax, 0) });
            vh.AddVert(new UIVertex { position = new Vector3(r.xMax, r.yMin, 0) });
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
            foreach (var effect in GetComponents<BaseMeshEffect>())
                effect.ModifyMesh(vh);
            vh.GetUIVertexStream(mesh);
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public Graphic graphic { get { return GetComponent<Graphic>(); } }
        public abstract void ModifyMesh(VertexHelper vh);
    }

    /// <summary>
    /// Setting text, sprite or texture here only stores the value, whereas Unity's setters mark the
    /// graphic dirty.
    /// </summary>
    public class Text : Graphic { public string text; }
    public class Image : Graphic { public Sprite sprite; }
    public class RawImage : Graphic { public Texture texture; }
    /// <summary>
    /// Empty here, so nothing is clipped, unlike Unity's RectMask2D.
    /// </summary>
    public class RectMask2D : UIBehaviour { }

    /// <summary>A submit (a click from an input module) invokes onClick.</summary>
    public class Button : UIBehaviour, ISubmitHandler
    {
        public UnityEvent onClick = new UnityEvent();
        /// <summary>
        /// Unity's Button only reacts while active and interactable, and also takes pointer clicks;
        /// here every submit invokes onClick.
        /// </summary>
        public void OnSubmit(BaseEventData eventData) { onClick.Invoke(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
    /// <summary>
    /// current is never assigned here, so it stays null; Unity sets it to the enabled EventSystem.
    /// </summary>
    public class EventSystem : UIBehaviour { public static EventSystem current; }
    public class BaseInputModule : UIBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler = (h, e) => h.OnPointerEnter((PointerEventData)e);
        public static EventFunction<IPointerExitHandler> pointerExitHandler = (h, e) => h.OnPointerExit((PointerEventData)e);
        public static EventFunction<ISubmitHandler> submitHandler = (h, e) => h.OnSubmit(e);

        /// <summary>Sends the event to each active handler on the target; false when none took it.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            bool handled = false;
            // Unity catches and logs an exception thrown by a handler, while here it propagates to
            // the caller.
            foreach (var h in target.GetComponents<T>())
                if (!(h is Behaviour b) || b.isActiveAndEnabled)
                {
                    functor(h, eventData);
                    handled = true;
                }
            return handled;
        }
    }
}
