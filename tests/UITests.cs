/*
 * Exercises UI effect and input helpers in isolation, with each test building bare GameObjects
 * through the Graphic helper after Engine.Reset and stepping frames with Engine.Frame. The tests
 * cover animator refresh on enable, the packing of effect factors into vertex data and into one
 * exact float, effect-area rectangles, the reference-counted material cache, the effect demo's
 * panel controls, and a VR cursor that maps mouse movement to a world position and forwards
 * trigger contacts as pointer events.
 */
using Coffee.UIExtensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

public class UITests
{
    /// <summary>
    /// Resets the engine first, so every test that calls it starts after Engine.Reset, then builds
    /// a RectTransform with an Image and assigns the rect directly.
    /// </summary>
    static GameObject Graphic(Rect rect)
    {
        Engine.Reset();
        var go = new GameObject("Graphic", typeof(RectTransform), typeof(Image));
        ((RectTransform)go.transform).rect = rect;
        return go;
    }

    [Fact]
    public void AnimatorIsRefreshedOnEnableOnlyWhenEnabledAndTimeRuns()
    {
        var go = Graphic(new Rect());
        go.SetActive(false);
        var animator = go.AddComponent<Animator>();
        go.AddComponent<AnimationOnEnableUpdate>();
        // The inactive object accumulates 0.05 seconds of frame time, and enabling it must push
        // that time into the animator at once.
        Engine.Frame(0.05f);
        go.SetActive(true);
        Assert.Equal(0.05f, animator.updatedTime, 4);

        go.SetActive(false);
        // A disabled animator is left alone, so updatedTime stays at 0.05.
        animator.enabled = false;
        go.SetActive(true);
        Assert.Equal(0.05f, animator.updatedTime, 4);

        animator.enabled = true;
        // With time stopped the frame adds no delta and the refresh is skipped, which leaves
        // updatedTime unchanged.
        Time.timeScale = 0;
        Engine.Frame(0.05f);
        go.SetActive(false);
        go.SetActive(true);
        Assert.Equal(0.05f, animator.updatedTime, 4);
    }

    [Fact]
    public void CustomEffectPacksBothFactorsIntoEveryVertex()
    {
        var go = Graphic(new Rect(0, 0, 100, 50));
        var effect = go.AddComponent<UICustomEffect>();
        effect.customFactor2 = new Vector4(0, 1, 0, 0);
        effect.customFactor1 = new Vector4(1, 0, 0, 0);
        var mesh = go.GetComponent<Image>().mesh;
        // The six vertices are the quad's two triangles, and every one carries both packed factors
        // in uv1: customFactor1 in x and customFactor2 in y.
        Assert.Equal(6, mesh.Count);
        Assert.All(mesh, v => { Assert.Equal(63, v.uv1.x); Assert.Equal(64 * 63, v.uv1.y); });

        // Disabling the effect removes its data entirely, so uv1.x is 0 even though a new factor
        // has been set.
        effect.enabled = false;
        effect.customFactor1 = new Vector4(0, 0, 1, 0);
        Assert.All(go.GetComponent<Image>().mesh, v => Assert.Equal(0, v.uv1.x));
    }

    [Fact]
    public void EffectAreasAndSharedMaterials()
    {
        var image = Graphic(new Rect(0, 0, 100, 50)).GetComponent<Image>();
        var vh = new VertexHelper();
        vh.AddVert(new UIVertex { position = new Vector3(-10, 5, 0) });
        vh.AddVert(new UIVertex { position = new Vector3(30, 40, 0) });
        // The RectTransform area is the graphic's own rect and the Character area is the unit
        // rect; only Fit uses the vertices, bounding (-10, 5) to (30, 40), which gives width 40
        // and height 35.
        Assert.Equal(new Rect(0, 0, 100, 50), EffectArea.RectTransform.GetEffectArea(vh, image));
        Assert.Equal(new Rect(0, 0, 1, 1), EffectArea.Character.GetEffectArea(vh, image));
        Assert.Equal(new Rect(-10, 5, 40, 35), EffectArea.Fit.GetEffectArea(vh, image));

        int created = 0;
        // The same key 7 with a null second argument reaches one entry, so the factory runs once
        // and both callers get the same object.
        var first = MaterialCache.Register(7, null, () => { created++; return new Material(); });
        var second = MaterialCache.Register(7, null, () => { created++; return new Material(); });
        Assert.Same(first, second);
        Assert.Equal(1, created);
        // Entries are reference counted: the first Unregister keeps the entry cached, and the
        // second removes it and nulls its material.
        MaterialCache.Unregister(first);
        Assert.Contains(first, MaterialCache.materialCache);
        MaterialCache.Unregister(second);
        Assert.DoesNotContain(first, MaterialCache.materialCache);
        Assert.Null(first.material);
    }

    [Fact]
    public void PackerPacksFactorsIntoOneExactFloat()
    {
        Assert.Equal(32767, Packer.ToFloat(1, 0.5f, 0));
        // Two or four factors of 1 both give 16777215, which is 2^24 − 1 and the largest integer a
        // float stores exactly.
        Assert.Equal(16777215, Packer.ToFloat(1, 1));
        Assert.Equal(16777215, Packer.ToFloat(1, 1, 1, 1));
        Assert.Equal(63 * 262144, Packer.ToFloat(new Vector4(-1, -2, 0, 5)));
    }

    [Fact]
    public void EffectDemoOpensClosesAndCaptures()
    {
        var go = Graphic(new Rect());
        var mask = go.AddComponent<RectMask2D>();
        mask.enabled = false;
        var demo = go.AddComponent<UIEffect_Demo>();
        // The mask field is private, so reflection injects it; one frame later the demo has
        // enabled it.
        typeof(UIEffect_Demo).GetField("mask", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(demo, mask);
        Engine.Frame(0.05f);
        Assert.True(mask.enabled);

        // SetTimeScale writes the global Time.timeScale.
        demo.SetTimeScale(0.5f);
        Assert.Equal(0.5f, Time.timeScale);

        var panel = new GameObject("Panel", typeof(RectTransform), typeof(Animator));
        var captured = new GameObject("Captured", typeof(RectTransform), typeof(UIEffectCapturedImage));
        captured.transform.SetParent(panel.transform, false);
        var anim = panel.GetComponent<Animator>();
        // The panel opens from inactive.
        panel.SetActive(false);
        // Open activates the panel and fills the child's captured texture; the texture is then
        // cleared so the later Capture call can be seen refilling it.
        demo.Open(anim);
        Assert.True(panel.activeSelf);
        Assert.NotNull(captured.GetComponent<UIEffectCapturedImage>().texture);
        captured.GetComponent<UIEffectCapturedImage>().texture = null;
        demo.Close(anim);
        demo.Capture(anim);
        Assert.NotNull(captured.GetComponent<UIEffectCapturedImage>().texture);
        // Each call fires its own animator trigger, in call order.
        Assert.Equal(new[] { "Open", "Close", "Capture" }, anim.triggers);
    }

    /// <summary>
    /// Records pointer enter and exit so the test can see which events the cursor forwards.
    /// </summary>
    class Hover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public bool over;
        public void OnPointerEnter(PointerEventData eventData) { over = true; }
        public void OnPointerExit(PointerEventData eventData) { over = false; }
    }

    [Fact]
    public void VRCursorFollowsTheMouseAndTapsTheButtonUnderIt()
    {
        var cursor = Graphic(new Rect());
        cursor.transform.position = new Vector3(0, 0, 5);
        var vr = cursor.AddComponent<VRCursor>();
        vr.xSens = 2;
        vr.ySens = 3;
        Input.mousePosition = new Vector3(10, 20, 0);
        Engine.Frame(0.05f);
        // The x value is 10 times xSens 2, z keeps the cursor's depth of 5, and the input module's
        // static position mirrors the transform.
        Assert.Equal(new Vector3(20, 59, 5), cursor.transform.position);
        Assert.Equal(new Vector3(20, 59, 5), VRInputModule.cursorPosition);

        var target = new GameObject("Button", typeof(RectTransform), typeof(Button), typeof(Collider), typeof(Hover));
        int clicks = 0;
        target.GetComponent<Button>().onClick.AddListener(() => clicks++);
        // Trigger contacts arrive as messages; entering raises pointer enter on the target and
        // makes it the button that a press clicks.
        cursor.SendMessage("OnTriggerEnter", target.GetComponent<Collider>());
        Assert.True(target.GetComponent<Hover>().over);
        Input.PressMouseButton(0);
        Engine.Frame(0.05f);
        Assert.Equal(1, clicks);

        // After the exit the target no longer receives the press, so the click count stays at 1.
        cursor.SendMessage("OnTriggerExit", target.GetComponent<Collider>());
        Assert.False(target.GetComponent<Hover>().over);
        Input.PressMouseButton(0);
        Engine.Frame(0.05f);
        Assert.Equal(1, clicks);
    }
}
