// SFun, the GOStack pools, GetOrAddComponent and Vector2Extension.Rotate.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HelperTests
{
    /// <summary>
    /// Each test starts from a fresh host.
    /// </summary>
    public HelperTests() { Host.Reset(); }

    static GameObject Child(string name, GameObject parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// The lookup reaches an inactive grandchild. Level 0 is the direct parent and level 1 the
    /// grandparent.
    /// </summary>
    [Fact]
    public void SFun_FindsChildrenByNameAndParentsByLevel()
    {
        var root = new GameObject("Root");
        var a = Child("A", root);
        var target = Child("Target", a);
        target.SetActive(false);
        Assert.Same(target, SFun.getChildGameObject(root, "Target"));
        Assert.Null(SFun.getChildGameObject(root, "Missing"));
        Assert.Same(a, SFun.getParentGameObject(target, 0));
        Assert.Same(root, SFun.getParentGameObject(target, 1));
    }

    /// <summary>
    /// A sprite covering part of a texture is copied to a texture of its own size, so pixel (2, 1)
    /// lands at (0, 0). A sprite covering the whole texture returns the same texture object.
    /// </summary>
    [Fact]
    public void SFun_TextureFromSprite_CopiesAtlasRegionsOnly()
    {
        var tex = new Texture2D(4, 4);
        tex.SetPixel(2, 1, Color.red);
        var atlas = SFun.textureFromSprite(Sprite.Create(tex, new Rect(2, 1, 2, 2), Vector2.zero));
        Assert.Equal((2, 2), (atlas.width, atlas.height));
        Assert.Equal(Color.red, atlas.GetPixel(0, 0));
        Assert.Same(tex, SFun.textureFromSprite(Sprite.Create(tex, new Rect(0, 0, 4, 4), Vector2.zero)));
    }

    /// <summary>
    /// ColorToHex leaves out alpha. HexToColor needs all eight digits and throws on six.
    /// </summary>
    [Fact]
    public void SFun_HexColours()
    {
        Assert.Equal("FF800A", SFun.ColorToHex(new Color32(255, 128, 10, 7)));
        Assert.Equal(new Color32(255, 128, 10, 128), (Color32)SFun.HexToColor("ff800a80"));
        Assert.Throws<ArgumentOutOfRangeException>(() => SFun.HexToColor("FF800A"));
    }

    /// <summary>
    /// 999 stays as is. 1500 becomes 1.5K, and 1234567 becomes 1.23M, with two decimals at most.
    /// </summary>
    [Theory]
    [InlineData(999, "999")]
    [InlineData(1500, "1.5K")]
    [InlineData(1234567, "1.23M")]
    public void SFun_SetPrice_ShortensThousandsAndMillions(int price, string shown)
    {
        Assert.Equal(shown, SFun.SetPrice(price));
    }

    [Fact]
    public void SFun_TextFormats()
    {
        // A plus sign, space-separated groups of three and a trailing space.
        Assert.Equal("+1 234 567 ", SFun.PriceFormat(1234567));
        Assert.Equal("Drone", SFun.FirstLetterToUpper("drone"));
        Assert.Equal("D", SFun.FirstLetterToUpper("d"));
        Assert.Null(SFun.FirstLetterToUpper(null));
    }

    /// <summary>
    /// The children go only when the frame ends, and the root itself survives.
    /// </summary>
    [Fact]
    public void SFun_DestroyChildren_RemovesThemAtFrameEnd()
    {
        var root = new GameObject("Root");
        for (int i = 0; i < 3; i++)
            Child("C" + i, root);
        SFun.DestroyChildren(root.transform);
        Assert.Equal(3, root.transform.childCount);
        Host.Step();
        Assert.Equal(0, root.transform.childCount);
        Assert.True(root);
    }

    [Fact]
    public void SFun_SizesFromAnchorsAndScreen()
    {
        Host.SetScreen(1920, 1080);
        var parent = new GameObject("Panel").GetComponent<RectTransform>();
        parent.anchorMin = Vector2.zero;
        parent.anchorMax = new Vector2(0.5f, 1);
        var child = Child("Box", parent.gameObject).GetComponent<RectTransform>();
        child.anchorMin = new Vector2(0.25f, 0.25f);
        child.anchorMax = new Vector2(0.75f, 0.5f);
        // On a 1920×1080 screen, the box's anchors alone give 0.5 × 1920 by 0.25 × 1080. Through
        // the half-width parent they give 0.5 × 960 = 480 by 270.
        Assert.Equal(new Vector2(960, 270), SFun.getSizeGameObject(child.gameObject));
        Assert.Equal(new Vector2(480, 270), SFun.getSizeGameObjectChild(parent.gameObject, child.gameObject));
    }

    [Fact]
    public void SFun_MoveInHierarchy_ShiftsSiblingIndex()
    {
        var root = new GameObject("Root");
        var a = Child("A", root);
        Child("B", root);
        Child("C", root);
        // The offset is added to the sibling index: 0 + 2 = 2, then 2 - 1 = 1.
        SFun.moveInHierarchy(2, a);
        Assert.Equal(2, a.transform.GetSiblingIndex());
        SFun.moveInHierarchy(-1, a);
        Assert.Equal(1, a.transform.GetSiblingIndex());
    }

    [Fact]
    public void SFun_CheckSelviViaShow_TrueWhenNeverShownOrSixMinutesPassed()
    {
        // With no stored time the show is due. Times are stored as DateTime.ToBinary strings, and
        // 5.9 minutes ago is not due while 6.1 minutes ago is.
        Assert.True(SFun.checkSelviViaShow());
        foreach (var (minutesAgo, due) in new[] { (0.0, false), (5.9, false), (6.1, true) })
        {
            PlayerPrefs.SetString("selvivia_showtime", DateTime.Now.AddMinutes(-minutesAgo).ToBinary().ToString());
            Assert.Equal(due, SFun.checkSelviViaShow());
        }
    }

    [Fact]
    public void GOStack_HandsOutInactiveCopiesAndGrows()
    {
        var template = new GameObject("Bullet");
        var holder = new GameObject("Holder");
        // The pool creates 2 copies under holder at once. Get hands out an inactive copy without
        // activating it, so the same one returns until the caller activates it.
        var stack = new GOStack(template, 2, holder);
        Assert.Equal(2, holder.transform.childCount);

        var first = stack.Get();
        Assert.False(first.activeSelf);
        Assert.Same(first, stack.Get());
        first.SetActive(true);
        var second = stack.Get();
        Assert.NotSame(first, second);
        second.SetActive(true);
        // With every copy active, Get grows the pool by one more copy under holder. Reset
        // deactivates all copies, and the first is handed out again.
        var third = stack.Get();
        Assert.Equal(3, holder.transform.childCount);
        Assert.Same(holder.transform, third.transform.parent);

        stack.Reset();
        Assert.False(first.activeSelf || second.activeSelf);
        Assert.Same(first, stack.Get());
    }

    [Fact]
    public void GOStackT_ReturnsComponentsUnderTempObjects()
    {
        var template = new GameObject("Marker").AddComponent<Image>().gameObject;
        var temp = new GameObject("TempObjects");
        // With no holder given, the copies go under the existing object named TempObjects.
        var stack = new GOStack<Image>(template, 1);
        var first = stack.Get();
        Assert.Same(temp.transform, first.transform.parent);
        first.gameObject.SetActive(true);
        Assert.NotSame(first, stack.Get());
        Assert.Equal(2, temp.transform.childCount);
    }

    [Fact]
    public void GetOrAddComponent_AddsOnlyWhenMissing()
    {
        var t = new GameObject("Go").transform;
        var image = t.GetOrAddComponent<Image>();
        // A second call returns the existing Image instead of adding another.
        Assert.Same(image, t.GetOrAddComponent<Image>());
        Assert.Single(t.gameObject.GetComponents<Image>());
    }

    [Fact]
    public void Vector2Rotate_TurnsCounterClockwise()
    {
        // Rotate takes degrees and turns counterclockwise: (1, 2) by 90 gives (-2, 1).
        var v = new Vector2(1, 2).Rotate(90);
        Assert.Equal(-2f, v.x, 4);
        Assert.Equal(1f, v.y, 4);
    }
}
