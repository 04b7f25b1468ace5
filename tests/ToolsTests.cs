/*
 * Checks tweens, easing, animated text, the wrap layout group and small helpers by stepping engine
 * frames or seconds and reading the resulting values. Two tests play through the game to see popup
 * scaling and the level list slide. The constructor resets the engine host and routes its log into
 * _log, so log assertions see only the current test's lines. Private helpers build canvases, UI
 * rects and sprite-sized children, set private serialized fields by reflection, and compare
 * numbers or vectors with a tolerance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CodeBase.UILogic.LayoutGroup;
using Peltalix.Nonogram.CodeBase.Extensions;
using Peltalix.Tests;
using Peltalix.Tools.Editor;
using Peltalix.Tools.Tween;
using Peltalix.Tools.Tween.Data;
using Peltalix.Tools.Tween.Text;
using Peltalix.Tools.Tween.Text.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// On the stand-in: tweens (popup and window slide through the start), animated text, wrap layout, helpers.
public class ToolsTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own log list.
    /// </summary>
    private readonly List<string> _log = new List<string>();

    public ToolsTests()
    {
        // The reset clears objects and tweens left by earlier tests before this test's objects are
        // made.
        EngineHost.Reset();
        EngineHost.LogSink = _log.Add;
    }

    /// <summary>
    /// EasePingPong is left out because it comes back toward its start rather than ending at one.
    /// </summary>
    public static IEnumerable<object[]> Eases =>
        Enum.GetValues(typeof(Easy)).Cast<Easy>().Where(e => e != Easy.EasePingPong).Select(e => new object[] { e });

    [Fact]
    public void EveryTweenEntryReachesItsEnd()
    {
        Transform t = new GameObject("T").transform;
        Transform other = new GameObject("O").transform;
        var sprite = t.gameObject.AddComponent<SpriteRenderer>();
        RectTransform rect = Ui("R", Canvas());
        var image = rect.gameObject.AddComponent<Image>();
        var label = Ui("L", Canvas()).gameObject.AddComponent<TextMeshProUGUI>();
        label.text = "10";

        // Every tween runs for 0.5 seconds; the 0.55 seconds run below leaves slack past the end.
        t.ToPosition(new Vector3(1, 2, 3), 0.5f);
        t.ToRotation(new Vector3(0, 0, 90), 0.5f);
        // One ToTransform call chains position, rotation and scale targets that share one
        // duration.
        other.ToTransform(0.5f).ToLocalPosition(new Vector3(4, 5, 0)).ToRotate(new Vector3(0, 90, 0)).ToScale(Vector3.one * 3);
        sprite.ToColor(Color.red, 0.5f);
        image.ToColor(Color.green, 0.5f);
        // The counter runs the label's number from 10 up to 20.
        label.ToTextCounter(20, 0.5f);
        image.ToFillAmount(0.25f, 0.5f);
        rect.ToImageSize(40, 0.5f);
        EngineHost.RunSeconds(0.55f);

        Near(new Vector3(1, 2, 3), t.position);
        Near(new Vector3(0, 0, 90), t.eulerAngles);
        Near(new Vector3(4, 5, 0), other.localPosition);
        Near(new Vector3(0, 90, 0), other.eulerAngles);
        Near(Vector3.one * 3, other.localScale);
        Assert.Equal(new[] { Color.red, Color.green }, new[] { sprite.color, image.color });
        Assert.Equal("20", label.text);
        Assert.Equal(0.25f, image.fillAmount);
        Assert.Equal(new Vector2(40, 40), rect.sizeDelta);
    }

    [Fact]
    public void PopupScalesAndTheLevelListSlidesInTheGame()
    {
        var game = new Game();
        // Find includes inactive objects, so the panel is found before the window opens.
        Transform panel = Game.Find("SettingsWindowPanel").transform;
        var background = Game.Get<Image>("SettingsWindowBackground");
        game.Run("click SettingsButton");
        Assert.Equal(Vector3.one, panel.localScale);
        Near(0.7f, background.color.a);
        game.Run("click SettingsClose");
        Assert.False(Game.Find("SettingsWindow").activeSelf);
        // Closing deactivates the window and leaves the panel at 0.6 scale with a transparent
        // background.
        Assert.Equal(Vector3.one * 0.6f, panel.localScale);
        Assert.Equal(0f, background.color.a);

        var list = Game.Get<RectTransform>("SelectLevelWindow");
        game.Run("click Card_Tinny");
        Assert.Equal(Vector2.zero, list.anchoredPosition);
        game.Run("click LevelsBack");
        Assert.False(list.gameObject.activeSelf);
        // The list slides in to zero and out to its own width on the right.
        Assert.Equal(new Vector2(list.rect.width, 0), list.anchoredPosition);
    }

    [Theory]
    [MemberData(nameof(Eases))]
    public void Easing_StartsAtZeroAndEndsAtOne(Easy easy)
    {
        // Both ends must hold to within 1e-4.
        Near(0, EasyLogic.ApplyEase(easy, 0), 1e-4f);
        Near(1, EasyLogic.ApplyEase(easy, 1), 1e-4f);
    }

    [Fact]
    public void Easing_InOutElasticIsHalfOnBothSidesOfItsMiddle()
    {
        // Just either side of the middle, the value stays near 0.5, so the two halves meet without
        // a jump.
        Near(0.5f, EasyLogic.ApplyEase(Easy.EaseInOutElastic, 0.4999f), 0.01f);
        Near(0.5f, EasyLogic.ApplyEase(Easy.EaseInOutElastic, 0.5001f), 0.01f);
    }

    // FloatToTween, FloatTween (fill), Vector2Tween (anchor move) and Vector3Tween (scale) each go end and back, a second each way.
    [Fact]
    public void Tween_PingPongGoesToTheEndAndBackEachSecond()
    {
        Transform t = new GameObject("T").transform;
        RectTransform rect = Ui("R", Canvas());
        var image = rect.gameObject.AddComponent<Image>();
        float value = 0;
        0f.ToFloat(10, 3).OnUpdate(v => value = v).SetEasy(Easy.EasePingPong);
        image.fillAmount = 0;
        image.ToFillAmount(1, 3).SetEasy(Easy.EasePingPong);
        rect.ToAnchorMove(new Vector2(10, 0), 3).SetEasy(Easy.EasePingPong);
        t.ToLocalScale(Vector3.one * 11, 3).SetEasy(Easy.EasePingPong);
        // Each reading is put on the same 0 to 10 scale: fill times 10, and scale x minus its
        // starting 1.
        Func<float>[] read = { () => value, () => image.fillAmount * 10, () => rect.anchoredPosition.x, () => t.localScale.x - 1 };

        EngineHost.RunSeconds(1);
        Assert.All(read, r => Assert.InRange(r(), 9f, 10f));
        EngineHost.RunSeconds(1);
        // At 1 second the values are near the end; at 2 seconds they are back near the start.
        Assert.All(read, r => Assert.InRange(r(), 0f, 1f));
    }

    [Fact]
    public void Tween_CycleSwapsEnds()
    {
        Transform t = new GameObject("T").transform;
        RectTransform rect = Ui("R", Canvas());
        var image = rect.gameObject.AddComponent<Image>();
        image.color = Color.clear;
        t.ToPosition(new Vector3(10, 0, 0), 0.5f).SetCycle();
        rect.ToAnchorMove(new Vector2(10, 0), 0.5f).SetCycle();
        image.ToColor(new Color(1, 0, 0, 0), 0.5f).SetCycle();
        // Red is multiplied by 10 so all three readings share one scale.
        Func<float>[] read = { () => t.position.x, () => rect.anchoredPosition.x, () => image.color.r * 10 };

        EngineHost.RunFrames(36);
        // After the first leg, the ends swap, so the readings fall back from 10 toward 0 and later
        // rise from 0 again.
        Assert.All(read, r => Assert.InRange(r(), 7.5f, 9.5f));
        EngineHost.RunFrames(27);
        Assert.All(read, r => Assert.InRange(r(), 0f, 1.5f));
    }

    [Fact]
    public void Tween_StopRaisesOnCompleteOnlyWhenAsked()
    {
        float value = 0;
        int completed = 0;
        var quiet = 0f.ToFloat(1, 0.5f).OnUpdate(v => value = v).OnComplete(() => completed++);
        // Quiet adds 1 and loud adds 10, so a total of 10 shows that only the Stop(true) call
        // raised OnComplete.
        var loud = 0f.ToFloat(1, 0.5f).OnComplete(() => completed += 10);

        EngineHost.RunFrames(6);
        PeltalixTween.Stop(quiet);
        loud.Stop(true);
        Assert.Equal(10, completed);
        float stoppedAt = value;
        EngineHost.RunSeconds(1);
        Assert.Equal(10, completed);
        // A stopped tween gets no further updates, so the value stays where it was stopped.
        Assert.Equal(stoppedAt, value);
        loud = 0f.ToFloat(1, 0.1f).OnComplete(() => completed += 10);
        EngineHost.RunSeconds(0.2f);
        loud.Stop(true);
        // The short tween completes by itself for 20 in total, and Stop(true) after it has
        // finished adds nothing.
        Assert.Equal(20, completed);
    }

    [Fact]
    public void SpawnerPoolsAPlayedLabel()
    {
        Transform canvas = Canvas();
        var spawner = new AnimatedTextSpawner(LabelPrefab());
        var settings = new AnimatedTextSettings { Size = 40 };
        int done = 0;

        AnimatedText text = spawner.SpawnText(settings);
        var label = text.GetComponent<TMP_Text>();
        // The spawned text is parented under the only canvas in the scene.
        Assert.Same(canvas, text.transform.parent);
        Assert.Equal(40, label.fontSize);
        text.SetText("+5").SetStartUIPosition(new Vector3(100, 100, 0)).SetEndUIPosition(new Vector3(100, 300, 0))
            .SetStartLocalScale(Vector3.one).SetEndLocalScale(Vector3.one * 2).SetStartColor(Color.white).SetEndColor(Color.clear)
            .SetDuration(0.5f).OnComplete(() => done++).Play();
        // While the first text is in use, spawning again gives a different object.
        Assert.NotSame(text, spawner.SpawnText(settings));
        EngineHost.RunSeconds(0.25f);
        // At the linear midpoint of 0.25 of 0.5 seconds: y runs from 100 to 300, giving 200; scale
        // from 1 to 2, giving 1.5; alpha from 1 to 0, giving 0.5.
        Near(200, text.transform.position.y, 5);
        Near(1.5f, text.transform.localScale.x, 0.05f);
        Near(0.5f, label.color.a, 0.05f);
        EngineHost.RunSeconds(0.3f);
        text.Stop(true);

        // The text had already finished, so Stop(true) does not raise OnComplete a second time.
        Assert.Equal(1, done);
        Assert.Equal(new Vector3(100, 300, 0), text.transform.position);
        Assert.True(text.Free && !text.gameObject.activeSelf);
        // A finished text is marked Free and deactivated, so the next SpawnText returns it and
        // reactivates it.
        Assert.Same(text, spawner.SpawnText(settings));
        Assert.True(text.gameObject.activeSelf);
        // A second use that sets only an end position keeps nothing of the first.
        text.SetStartLocalScale(Vector3.one).SetEndUIPosition(Vector3.zero).SetDuration(0.1f).Play();
        EngineHost.RunSeconds(0.2f);
        Assert.Equal(1, done);
        // done stays 1 and the scale stays at one rather than the earlier 2.
        Assert.Equal(Vector3.one, text.transform.localScale);
    }

    [Fact]
    public void AnimatedText_MissingSettingsAreLoggedAndNothingStarts()
    {
        Canvas();
        AnimatedText text = new AnimatedTextSpawner(LabelPrefab()).SpawnText(new AnimatedTextSettings());

        // The three log lines come from the three Play calls, in order; Stop adds none.
        text.SetEndColor(Color.red).Play();
        text.SetDuration(0.1f).Play();
        text.SetEndLocalScale(Vector3.one * 2).Stop();
        text.Play();
        EngineHost.RunSeconds(0.2f);

        Assert.Equal(new[] { "[Error] Not set duration", "[Error] Not set end position or local scale",
            "[Error] Need call StartUse previous play animation" }, _log);
        // Nothing started, so the colour and scale keep their defaults.
        Assert.Equal(Color.white, text.GetComponent<TMP_Text>().color);
        Assert.Equal(Vector3.one, text.transform.localScale);
    }

    [Theory]
    [InlineData(TextAnchor.UpperLeft, 10, 10)]
    [InlineData(TextAnchor.MiddleCenter, 45, 70)]
    [InlineData(TextAnchor.LowerRight, 80, 130)]
    public void WrapLayoutWrapsChildrenIntoAlignedRows(TextAnchor alignment, float row1, float row2)
    {
        RectTransform box = Ui("Box", Canvas());
        box.sizeDelta = new Vector2(300, 500);
        var wrap = box.gameObject.AddComponent<WrapLayoutGroup>();
        wrap.padding = new RectOffset(10, 10, 5, 5);
        wrap.Spacing = new Vector2(10, 20);
        wrap.childAlignment = alignment;
        // Widths of 100 + 10 + 100 = 210 fit the inner 280, while a third 100 would need 320, so
        // it wraps. Row 2 starts at y 5 + 50 + 20 = 75, and the preferred height is 75 + 50 + 5 =
        // 130. Centred, row 1 starts at 10 + (280 - 210) / 2 = 45 and row 2, which is 160 wide, at
        // 70.
        RectTransform[] children = { Child(box, 100, 50), Child(box, 100, 40), Child(box, 100, 50), Child(box, 50, 30) };

        EngineHost.RunFrames(2);

        // Rows keep y 5 and 75 for every alignment; only x moves.
        Assert.Equal(new[] { new Vector2(row1, 5), new Vector2(row1 + 110, 5), new Vector2(row2, 75), new Vector2(row2 + 110, 75) },
            children.Select(TopLeft));
        // A child keeps its sprite's preferred size.
        Assert.Equal(new Vector2(50, 30), children[3].sizeDelta);
        Assert.Equal(130, LayoutUtility.GetPreferredHeight(box));
        // Children hidden while the box is folded to no height come back when it opens again.
        box.sizeDelta = new Vector2(300, 0);
        EngineHost.Frame();
        box.sizeDelta = new Vector2(300, 500);
        EngineHost.RunFrames(2);
        Assert.Equal(130, LayoutUtility.GetPreferredHeight(box));
    }

    [Fact]
    public void WrapLayout_ChildWiderThanTheRectTakesTheFirstRow()
    {
        RectTransform box = Ui("Box", Canvas());
        box.sizeDelta = new Vector2(300, 500);
        box.gameObject.AddComponent<WrapLayoutGroup>().Spacing = new Vector2(0, 20);
        RectTransform wide = Child(box, 400, 50);
        RectTransform next = Child(box, 100, 50);

        EngineHost.Frame();

        Assert.Equal(Vector2.zero, TopLeft(wide));
        // The oversized child sits alone at the origin, and the next one goes to y 50 + 20 = 70.
        Assert.Equal(new Vector2(0, 70), TopLeft(next));
    }

    [Fact]
    public void RandomizableValueIsConstantOrInRange()
    {
        var value = new RandomizableValue { ConstantValue = 3 };
        // The default mode returns the constant.
        Assert.Equal(3, value.GetValue());
        value.Mode = RandomizableValue.RandomMode.RandomBetweenTwoConstants;
        value.MinValue = 2;
        value.MaxValue = 4;
        float[] values = Enumerable.Range(0, 50).Select(_ => value.GetValue()).ToArray();
        Assert.All(values, v => Assert.InRange(v, 2f, 4f));
        // Across 50 draws, more than one distinct value is expected.
        Assert.True(values.Distinct().Count() > 1);
    }

    [Fact]
    public void Helpers_GiveTheirDocumentedResults()
    {
        Near(new Color(0, 1, 1), Color.red.GetContrastingColor());
        Near(new Color(0, 0.7f, 0.7f), Color.red.GetContrastingColor(0, false));
        Near(new Color(0.4f, 0.5f, 0.5f), Color.gray.GetContrastingColor());
        Assert.Equal(Color.black, Color.white.GetReadableContrastColor());
        Color[] palette = ColorUtilities.CreateColorPalette(Color.red);
        Near(new Color(0, 0.7f, 0.364f), palette[3]);
        Near(new Color(0.18f, 0.9f, 0.9f), Color.black.GetVibrantContrastColor());

        var map = new Dictionary<string, int> { { "a", 1 }, { "b", 2 } };
        Assert.Equal("b", map.GetKeyByValue(2));
        // A missing value throws KeyNotFoundException, while TryGetKeyByValue returns false.
        Assert.Throws<KeyNotFoundException>(() => map.GetKeyByValue(3));
        Assert.False(map.TryGetKeyByValue(3, out string _));

        new[] { 1, 2 }.DebugLogArray("n");
        new List<string> { "x" }.DebugLogArray("s");
        // Each element is printed with a trailing comma inside brackets, after the name.
        Assert.Equal(new[] { "[Log] n [1,2,]", "[Log] s [x,]" }, _log);
        // The upper bound counts as between.
        Assert.True(2f.IsBetween(1, 2));
        Assert.False(2.01f.IsBetween(1, 2));
    }

    private static AnimatedText LabelPrefab()
    {
        GameObject prefab = EngineHost.CreateAsset("Label");
        var text = prefab.AddComponent<AnimatedText>();
        // The private _text field is pointed at the label on the same object, as inspector wiring
        // would.
        Set(text, ("_text", prefab.AddComponent<TextMeshProUGUI>()));
        return text;
    }

    /// <summary>
    /// Each call makes a new canvas.
    /// </summary>
    private static Transform Canvas() => new GameObject("Canvas").AddComponent<Canvas>().transform;

    private static RectTransform Ui(string name, Transform parent)
    {
        var rect = new GameObject(name, typeof(RectTransform)).GetComponent<RectTransform>();
        // Passing false keeps the local values, so the rect starts at the parent's origin.
        rect.SetParent(parent, false);
        return rect;
    }

    // A child whose preferred size comes from its sprite, as an icon's does.
    private static RectTransform Child(Transform parent, int width, int height)
    {
        RectTransform rect = Ui("Child", parent);
        // An Image's preferred size comes from its sprite, so the child reports width by height.
        rect.gameObject.AddComponent<Image>().sprite = Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), Vector2.zero);
        return rect;
    }

    // The top-left corner from the parent's top-left, down positive (centre pivot).
    private static Vector2 TopLeft(RectTransform r) => new Vector2(r.anchoredPosition.x - r.sizeDelta.x / 2, -r.anchoredPosition.y - r.sizeDelta.y / 2);

    // Serialized fields, set by name as the inspector does.
    private static void Set(object target, params (string field, object value)[] fields)
    {
        foreach ((string field, object value) in fields)
        {
            // GetField returns null for an unknown name, and SetValue then throws.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
    }

    private static void Near(float expected, float actual, float tolerance = 0.01f) => Assert.InRange(actual, expected - tolerance, expected + tolerance);

    private static void Near(Vector4 expected, Vector4 actual)
    {
        Vector4 d = expected - actual;
        // Vector3 and Color convert implicitly to Vector4, so one check covers both. The summed
        // absolute differences must stay under 0.02.
        Assert.True(Math.Abs(d.x) + Math.Abs(d.y) + Math.Abs(d.z) + Math.Abs(d.w) < 0.02f, expected + " != " + actual);
    }
}
