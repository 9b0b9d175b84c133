// The outline effects, TouchButton and the small UI components run in the engine stand-in.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test starts from a reset host and builds its objects in code; frames advance through
/// Host.Step or Host.Run.
/// </summary>
public class UiComponentTests
{
    public UiComponentTests() { Host.Reset(); }

    /// <summary>
    /// The parent is set with worldPositionStays false, so the child keeps its local values.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    // One triangle, all vertices of the given alpha.
    static VertexHelper Triangle(byte alpha = 255)
    {
        var vh = new VertexHelper();
        vh.AddVert(new Vector3(0, 0), new Color32(255, 255, 255, alpha), Vector2.zero);
        vh.AddVert(new Vector3(0, 10), new Color32(255, 255, 255, alpha), Vector2.zero);
        vh.AddVert(new Vector3(10, 0), new Color32(255, 255, 255, alpha), Vector2.zero);
        vh.AddTriangle(0, 1, 2);
        return vh;
    }

    /// <summary>
    /// GetUIVertexStream unrolls the indexed triangles into three vertices each, so the counts and
    /// indexes below are per triangle corner.
    /// </summary>
    static List<UIVertex> Stream(VertexHelper vh)
    {
        var l = new List<UIVertex>();
        vh.GetUIVertexStream(l);
        return l;
    }

    [Theory]
    [InlineData(true, 64)]
    [InlineData(false, 128)]
    public void Outline8_AddsEightShiftedShadowsBeforeTheOriginal(bool useGraphicAlpha, byte shadowAlpha)
    {
        var outline = Add<Text>("Label").gameObject.AddComponent<Outline8>();
        outline.useGraphicAlpha = useGraphicAlpha;
        var vh = Triangle(128);
        outline.ModifyMesh(vh);

        var v = Stream(vh);
        // 27 vertices: eight shadow copies of the triangle at three corners each, then the
        // original three.
        Assert.Equal(27, v.Count);
        // Each copy's first corner is the shifted (0,0) vertex, so its position is that copy's
        // offset.
        var offsets = Enumerable.Range(0, 8).Select(b => (Vector2)v[b * 3].position).ToList();
        // The offsets cover the eight neighbours in a 3×3 grid, with y flipped, and leave out the
        // centre.
        foreach (var x in new[] { -1, 0, 1 })
            foreach (var y in new[] { -1, 0, 1 })
                if (x != 0 || y != 0)
                    Assert.Contains(new Vector2(x, -y), offsets);
        // With useGraphicAlpha, the shadow's 128 alpha is scaled by the vertex alpha, 128 × 128 /
        // 255 ≈ 64; without it the alpha stays 128.
        Assert.All(v.Take(24), s => Assert.Equal(shadowAlpha, s.color.a));
        // The original comes last, unshifted, with its alpha of 128 untouched.
        Assert.Equal(new Vector3(10, 0), v[26].position);
        Assert.Equal(128, v[26].color.a);
    }

    [Fact]
    public void CircleOutline_DrawsRingsOfGrowingSampleCounts()
    {
        var outline = Add<Text>("Label").gameObject.AddComponent<CircleOutline>();
        var vh = Triangle();
        outline.ModifyMesh(vh);

        var v = Stream(vh);
        Assert.Equal(33, v.Count); // 4 + 6 copies plus the original
        // Ring 1 (radius 1/2) starts half a step round; ring 2 (full distance) starts at angle 0.
        Assert.Equal(0.3536f, v[0].position.x, 3);
        // Four samples are 90° apart, so half a step is 45°: 0.5 × cos 45° = 0.3536, with y
        // negative.
        Assert.Equal(-0.3536f, v[0].position.y, 3);
        // v[12] starts the fifth copy, the first sample of ring 2: distance 1 at angle 0.
        Assert.Equal(new Vector3(1, 0), v[12].position);
    }

    [Fact]
    public void CircleOutline_SettersClampAndDirtyTheGraphic()
    {
        var text = Add<Text>("Label");
        var outline = text.gameObject.AddComponent<CircleOutline>();
        // The setters clamp: circleCount 0 becomes 1, firstSample 0 becomes 2 and sampleIncrement
        // −3 becomes 1.
        outline.circleCount = 0;
        outline.firstSample = 0;
        outline.sampleIncrement = -3;
        Assert.Equal((1, 2, 1), (outline.circleCount, outline.firstSample, outline.sampleIncrement));
        // Setting them marks the graphic's vertices dirty so its mesh is rebuilt.
        Assert.True(text.verticesDirty);

        var vh = Triangle();
        outline.ModifyMesh(vh);
        // One ring of two samples gives 2 × 3 + 3 = 9 vertices; ModifyMesh leaves the helper
        // holding the unrolled stream.
        Assert.Equal(9, vh.currentVertCount);
    }

    [Fact]
    public void ModifiedShadow_ModifyMesh_RebuildsTheTriangleStreamOnlyWhileActive()
    {
        BaseMeshEffect shadow = Add<Image>("Quad").gameObject.AddComponent<ModifiedShadow>(); // as the graphic calls it
        var vh = Triangle();
        vh.AddVert(new Vector3(10, 10), new Color32(255, 255, 255, 255), Vector2.zero);
        // A second triangle sharing two corners makes a quad of four indexed vertices.
        vh.AddTriangle(2, 1, 3);
        shadow.enabled = false;
        shadow.ModifyMesh(vh);
        // While disabled, the helper is left as it was, with four shared vertices.
        Assert.Equal(4, vh.currentVertCount);

        shadow.enabled = true;
        shadow.ModifyMesh(vh);
        // When enabled, the helper is rebuilt from the stream: two triangles give six vertices,
        // with no extra copies at these settings.
        Assert.Equal(6, vh.currentVertCount);
        // The last vertex is the third corner of the second triangle (2, 1, 3).
        Assert.Equal(new Vector3(10, 10), Stream(vh)[5].position);
    }

    [Fact]
    public void TouchButton_DarkensButtonAndChildrenWhileHeld()
    {
        var button = Add<Image>("Button");
        button.color = Color.red;
        var label = Add<Text>("Label", button.transform);
        label.color = new Color(0.2f, 0.4f, 0.6f);
        var icon = Add<Image>("Icon", button.transform);
        icon.color = Color.blue;
        var touch = button.gameObject.AddComponent<TouchButton>();
        // One frame runs before the press so the button has started up; the release then restores
        // the colours it held.
        Host.Step();

        touch.OnPointerDown(new PointerEventData());
        // Images turn grey 159 whatever their colour, red and blue alike.
        Assert.Equal(new Color32(159, 159, 159, 255), (Color32)button.color);
        Assert.Equal(new Color32(159, 159, 159, 255), (Color32)icon.color);
        // Text keeps its colour, 0.2, 0.4 and 0.6 as 51, 102 and 153, with its alpha halved to
        // 128.
        Assert.Equal(new Color32(51, 102, 153, 128), (Color32)label.color);

        touch.OnPointerUp(new PointerEventData());
        // The release restores each original colour exactly.
        Assert.Equal((Color.red, Color.blue, new Color(0.2f, 0.4f, 0.6f)), (button.color, icon.color, label.color));
        Assert.DoesNotContain(Host.Logs, l => l.StartsWith("Exception:"));
    }

    [Fact]
    public void FadeIn_EasesAlphaAndRestartsOnEnable()
    {
        var image = Add<Image>("Fade");
        image.gameObject.AddComponent<FadeIn>();
        Host.Step();
        // Alpha rises by 0.05 on the first frame and by 0.045 on the second, so the steps shrink
        // as it nears full.
        Assert.Equal(0.05f, image.color.a, 4);
        Host.Step();
        Assert.Equal(0.095f, image.color.a, 4);

        image.gameObject.SetActive(false);
        // Reactivating restarts the fade from 0 at once, before any frame runs.
        image.gameObject.SetActive(true);
        Assert.Equal(0f, image.color.a);
    }

    [Theory]
    [InlineData(1f, true, 0.1f, 0.9f)]   // new target: white flash fading back to red
    [InlineData(0f, true, 0f, 0f)]       // same target: no flash
    [InlineData(0.5f, false, 0.05f, 0f)]
    public void SmootSlider_EasesFillAndFlashesOnlyForANewTarget(float target, bool withFlash, float fillAfterFrame, float greenAfterFrame)
    {
        var fill = Add<Image>("Fill");
        fill.color = Color.red;
        var slider = fill.gameObject.AddComponent<SmootSlider>();
        slider.fill = fill;
        // SetSlider jumps straight to 0, so the move starts from an empty fill.
        slider.SetSlider(0);
        slider.MoveSlider(target, withFlash);
        Host.Step();
        // The first frame covers a tenth of the gap: 0.1 of 1, and 0.05 of 0.5.
        Assert.Equal(fillAfterFrame, fill.fillAmount, 4);
        // A green of 0.9 is the white flash one frame into its fade back to red; without a flash
        // green stays 0.
        Assert.Equal(greenAfterFrame, fill.color.g, 4);
        Host.Run(1);
        // After one second the fill reaches the target exactly and the colour is red again.
        Assert.Equal(target, fill.fillAmount);
        Assert.Equal(Color.red, fill.color);
    }

    [Fact]
    public void TextSizer_WidensToTheText()
    {
        var text = Add<Text>("Text");
        text.text = "abcdefghij";
        text.fontSize = 20;
        text.rectTransform.sizeDelta = new Vector2(0, 30);
        text.gameObject.AddComponent<TextSizer>();
        Host.Step();
        // Ten characters at size 20 widen the rect to 124.4, and the height set above is kept.
        Assert.Equal(124.4f, text.rectTransform.sizeDelta.x, 2);
        Assert.Equal(30f, text.rectTransform.sizeDelta.y);
    }

    static (Text text, FollowText follow) FollowSetup(FollowText.Side side, TextAnchor alignment, float textWidth)
    {
        var text = Add<Text>("Text");
        text.text = "abcdefghij"; // 80 wide at size 16
        text.fontSize = 16;
        text.alignment = alignment;
        text.rectTransform.sizeDelta = new Vector2(textWidth, 40);
        text.rectTransform.anchoredPosition = new Vector2(10, 0);
        var follow = Add<FollowText>("Icon");
        follow.side = side;
        follow.GetComponent<RectTransform>().sizeDelta = new Vector2(30, 30);
        // FollowText's text field is private, so the helper sets it by reflection, and renaming
        // that field breaks every FollowText test.
        typeof(FollowText).GetField("text", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(follow, text);
        return (text, follow);
    }

    [Theory]
    [InlineData(FollowText.Side.Right, TextAnchor.MiddleCenter, 155f, 0f)]
    [InlineData(FollowText.Side.Right, TextAnchor.UpperLeft, 95f, 0f)]
    [InlineData(FollowText.Side.Left, TextAnchor.LowerCenter, 65f, 1f)]
    [InlineData(FollowText.Side.Left, TextAnchor.MiddleLeft, 5f, 1f)]
    [InlineData(FollowText.Side.Left, TextAnchor.UpperRight, -75f, 1f)]
    public void FollowText_PlacesIconBesideTheText(FollowText.Side side, TextAnchor alignment, float x, float pivotX)
    {
        // In a 200-wide rect, centred text sits 60 right of left-aligned text (half the 120 of
        // spare width), and the expected x values differ by the same 60 on both sides.
        var rt = FollowSetup(side, alignment, 200).follow.GetComponent<RectTransform>();
        Host.Step();
        Assert.Equal(x, rt.anchoredPosition.x, 3);
        // Pivot x is 0 when the icon is on the right and 1 when it is on the left, so the icon
        // extends away from the text.
        Assert.Equal(pivotX, rt.pivot.x);
    }

    [Fact]
    public void FollowText_WaitsForTextWidthAndFollowsTextChanges()
    {
        var (text, follow) = FollowSetup(FollowText.Side.Right, TextAnchor.MiddleLeft, 0);
        follow.moveTextToCenter = true;
        var rt = follow.GetComponent<RectTransform>();
        Host.Step();
        // With zero text width the icon is not placed.
        Assert.Equal(0f, rt.anchoredPosition.x);

        text.rectTransform.sizeDelta = new Vector2(200, 40);
        // The starting x of 10 minus half the 30-wide icon gives −5.
        Host.Step();
        Assert.Equal(-5f, text.rectTransform.anchoredPosition.x, 3); // moved left by half the icon
        Assert.Equal(80f, rt.anchoredPosition.x, 3);

        text.text += "abcdefghij";
        Host.Step();
        Assert.Equal(-5f, text.rectTransform.anchoredPosition.x, 3); // from the start position, not added up
        // Ten more characters add 80 of width, and the icon moves from 80 to 160.
        Assert.Equal(160f, rt.anchoredPosition.x, 3);
    }

    static ButtonWithIcon IconButton()
    {
        // The label, value, icon and ads icon are children of the button; the two sprites are
        // separate objects so Assert.Same can tell them apart.
        var b = Add<Image>("Button").gameObject.AddComponent<ButtonWithIcon>();
        b.label = Add<Text>("Label", b.transform);
        b.value = Add<Text>("Value", b.transform);
        b.icon = Add<Image>("Icon", b.transform);
        b.adsIcon = Add<Image>("Ads", b.transform);
        b.allButton = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
        b.adsButton = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
        return b;
    }

    [Fact]
    public void ButtonWithIcon_LabelAloneIsCentred()
    {
        var b = IconButton();
        b.label.rectTransform.anchoredPosition = new Vector2(30, 5);
        // A null value gives a label-only layout: centred, moved back to zero from (30, 5), with
        // the value and icon hidden.
        b.SetText("Play", Color.red, b.allButton, null, true);
        Assert.Equal(TextAnchor.MiddleCenter, b.label.alignment);
        Assert.Equal(Vector2.zero, b.label.rectTransform.anchoredPosition);
        Assert.False(b.value.gameObject.activeSelf || b.icon.gameObject.activeSelf);
        // The last argument, true, shows the ads icon and puts adsButton on the button's Image,
        // even though allButton was passed.
        Assert.True(b.adsIcon.gameObject.activeSelf);
        Assert.Same(b.adsButton, b.GetComponent<Image>().sprite);
    }

    [Fact]
    public void ButtonWithIcon_LabelIconAndValueAreLaidOutFromTheLeft()
    {
        var b = IconButton();
        // The value starts hidden, so the test shows that SetText turns it on.
        b.value.gameObject.SetActive(false);
        var coin = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
        (b.GetComponent<RectTransform>().sizeDelta, b.icon.rectTransform.sizeDelta) = (new Vector2(300, 80), new Vector2(20, 20));
        b.SetText("Buy", Color.green, coin, "100"); // centred: "Buy" (21 wide) ends at 127.5, then 15, icon, 5, "100"
        Assert.True(b.value.gameObject.activeSelf && b.icon.gameObject.activeSelf);
        Assert.Equal(("100", Color.green, TextAnchor.MiddleLeft), (b.value.text, b.value.color, b.value.alignment));
        Assert.Same(coin, b.icon.sprite);
        Assert.Equal(TextAnchor.MiddleRight, b.label.alignment);
        // All three are pivoted and anchored at the left middle, so the x values below are
        // measured from the button's left edge.
        foreach (var rt in new[] { b.label.rectTransform, b.icon.rectTransform, b.value.rectTransform })
            Assert.Equal((new Vector2(0, 0.5f), new Vector2(0, 0.5f)), (rt.pivot, rt.anchorMin));
        // Icon x is the label's 127.5 plus the 15 gap, giving 142.5; value x adds the 20-wide icon
        // and 5 more, giving 167.5.
        Assert.Equal((127.5f, 142.5f, 167.5f), (b.label.rectTransform.anchoredPosition.x, b.icon.rectTransform.anchoredPosition.x, b.value.rectTransform.anchoredPosition.x));
        // With the ads argument left out, the ads icon is hidden and allButton goes on the Image.
        Assert.False(b.adsIcon.gameObject.activeSelf);
        Assert.Same(b.allButton, b.GetComponent<Image>().sprite);
    }

    [Theory]
    [InlineData("Untagged", 2)]
    [InlineData("Nosound", 0)]
    public void AutoText_TypesTheMessageWithSoundsUnlessNosound(string tag, int sounds)
    {
        var head = Add<Text>("Head");
        head.text = "Tip";
        var auto = Add<Text>("Message").gameObject.AddComponent<AutoText>();
        auto.tag = tag;
        // The first message is started and then replaced, showing that a restart mid-typing logs
        // no error.
        auto.StartText("abc");
        Host.Step();
        // headText is set before the second StartText call, whose output includes it.
        auto.headText = head;
        auto.StartText("Hello!");
        Host.Run(1);

        // The header and two spaces are written in fully transparent white ahead of the message,
        // so the message starts after the header's width.
        Assert.Equal("<color=#ffffff00>Tip  </color>Hello!", auto.GetComponent<Text>().text);
        var played = Object.FindObjectsOfType<AudioSource>().SelectMany(s => s.played).ToList();
        // With the Nosound tag no typing sound plays; otherwise two clips play within the second.
        Assert.Equal(sounds, played.Count);
        Assert.All(played, c => Assert.StartsWith("typewrite", c.name));
        Assert.DoesNotContain(Host.Logs, l => l.StartsWith("Exception:") || l.StartsWith("Error:"));
    }

    [Fact]
    public void FPSDisplay_ShowsSmoothedFrameTime()
    {
        Host.SetScreen(1920, 1080);
        Add<FPSDisplay>("FPS");
        Host.Step(0.02f);
        var label = Assert.Single(Host.Labels);
        // The first 0.02 s frame shows as 2.0 ms, a tenth of it, and 1000 / 2.0 gives 500 fps.
        Assert.Equal("2.0 ms (500 fps)", label.text);
        // Label height and font size are both 21 on the 1080-pixel-high screen set above.
        Assert.Equal((21f, 21), (label.rect.height, label.style.fontSize));
    }

    [Fact]
    public void BackTracker_EscapeMakesScreenShotDillerHideCaptureAndShow()
    {
        var panel = new GameObject("Panel");
        var diller = Add<ScreenShotDiller>("Screen");
        diller.OffOnScreenshot = new[] { panel };
        diller.ScreenShotNum = 7;
        diller.gameObject.AddComponent<BackTracker>();
        int backs = 0;
        System.Action count = () => backs++;
        // OnBackClick is static, so the handler is removed in finally to keep it from firing in
        // later tests.
        BackTracker.OnBackClick += count;
        var file = Path.Combine(Application.persistentDataPath, "screen_7.png");
        // Any file left by an earlier run is removed, so File.Exists proves this capture.
        File.Delete(file);
        try
        {
            Host.PressKey(KeyCode.Escape);
            Host.Step();
            // Two frames after Escape the back event has fired once and the panel is hidden for
            // the capture.
            Host.Step();
            Assert.Equal(1, backs);
            Assert.False(panel.activeSelf);
            Host.Step();
            Assert.True(File.Exists(file));
            // The capture is written on the next frame as screen_7.png and the counter moves to 8,
            // while the panel stays hidden.
            Assert.Equal(8, diller.ScreenShotNum);
            Assert.False(panel.activeSelf);
            Host.Step();
            // One more frame brings the panel back.
            Assert.True(panel.activeSelf);
            Assert.Empty(Host.Logs);
        }
        finally
        {
            BackTracker.OnBackClick -= count;
            File.Delete(file);
        }
    }

    [Fact]
    public void Billboard_TurnsToTheCameraFromTheSecondPhysicsStep()
    {
        var cam = Add<Camera>("Camera");
        cam.transform.rotation = Quaternion.Euler(0, 90, 0);
        var board = Add<Billboard>("Board");
        board.transform.position = new Vector3(0, 0, 5);
        Host.Step(0.02f);
        // The first 0.02 s physics step leaves the rotation untouched.
        Assert.True(board.transform.rotation == Quaternion.identity);
        Host.Step(0.02f);
        // From the second step on, the board's forward is the reverse of the camera's.
        Assert.True(board.transform.forward == -cam.transform.forward);
    }

    [Fact]
    public void ReverseNormals_FlipsNormalsAndWindingOfItsOwnMesh()
    {
        // Two submeshes check that every submesh is flipped, not only the first.
        var shared = new Mesh { vertices = new Vector3[4], normals = Enumerable.Repeat(Vector3.forward, 4).ToArray(), subMeshCount = 2 };
        shared.SetTriangles(new[] { 0, 1, 2 }, 0);
        shared.SetTriangles(new[] { 0, 2, 3 }, 1);
        var filter = Add<ReverseNormals>("Sky").GetComponent<MeshFilter>();
        filter.sharedMesh = shared;
        Host.Step();

        Assert.All(filter.sharedMesh.normals, n => Assert.True(n == -Vector3.forward));
        // Each triangle's first two indices swap, which reverses the winding: 0,1,2 becomes 1,0,2
        // and 0,2,3 becomes 2,0,3.
        Assert.Equal(new[] { 1, 0, 2 }, filter.sharedMesh.GetTriangles(0));
        Assert.Equal(new[] { 2, 0, 3 }, filter.sharedMesh.GetTriangles(1));
        // The original mesh keeps its forward normals, so the component flipped a copy and put
        // that copy on the filter.
        Assert.All(shared.normals, n => Assert.True(n == Vector3.forward));
    }
}
