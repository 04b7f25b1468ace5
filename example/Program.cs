/*
 * Exercises library helpers from a console entry point. Main resets EngineHost, makes one Canvas,
 * then runs four demos in turn, and each demo prints what the helpers produced. Every tweened or
 * laid-out value is read after an EngineHost.RunSeconds or EngineHost.Frame call.
 */
using System;
using System.Linq;
using System.Reflection;
using CodeBase.UILogic.LayoutGroup;
using Peltalix.Nonogram.CodeBase.Extensions;
using Peltalix.Tools.Editor;
using Peltalix.Tools.Tween;
using Peltalix.Tools.Tween.Text;
using Peltalix.Tools.Tween.Text.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Example
{
    // Calls the library parts the game never calls, as a scene's code would, and prints what each gives.
    public static class Program
    {
        public static void Main()
        {
            EngineHost.Reset();
            Transform canvas = new GameObject("Canvas").AddComponent<Canvas>().transform;

            AnimatedLabel();
            WrapLayout(canvas);
            Tweens(canvas);
            ValuesAndHelpers();
        }

        private static void AnimatedLabel()
        {
            // The label prefab: an asset with AnimatedText, its text set into _text as the inspector does.
            GameObject prefab = EngineHost.CreateAsset("Label");
            var prefabText = prefab.AddComponent<AnimatedText>();
            // Fills the private _text field by reflection with a TextMeshProUGUI on the same
            // object. GetField returns null if the field is renamed, and SetValue then throws.
            typeof(AnimatedText).GetField("_text", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(prefabText, prefab.AddComponent<TextMeshProUGUI>());
            var spawner = new AnimatedTextSpawner(prefabText);
            var settings = new AnimatedTextSettings { Size = 40 };

            AnimatedText label = spawner.SpawnText(settings);
            // The chain sets the start and end of position, scale and colour, then a 0.5 s
            // duration, before calling Play.
            label.SetText("+5").SetStartUIPosition(new Vector3(100, 100, 0)).SetEndUIPosition(new Vector3(100, 300, 0))
                .SetStartLocalScale(Vector3.one).SetEndLocalScale(Vector3.one * 2)
                .SetStartColor(Color.white).SetEndColor(Color.clear).SetDuration(0.5f).Play();
            var text = label.GetComponent<TMP_Text>();

            // The steps add up to 0.25 and then 0.55 s, and the last one is past the 0.5 s
            // duration.
            foreach ((string moment, float seconds) in new[] { ("start", 0f), ("midway", 0.25f), ("end", 0.3f) })
            {
                EngineHost.RunSeconds(seconds);
                Console.WriteLine($"AnimatedText {moment}: text {text.text}, position {label.transform.position}, scale {label.transform.localScale}, colour {text.color}, free {label.Free}");
            }

            // This is a reference comparison: true means the spawner gave back the object it
            // handed out before.
            Console.WriteLine("AnimatedText second spawn is the same object: " + (spawner.SpawnText(settings) == label));
        }

        private static void WrapLayout(Transform canvas)
        {
            RectTransform box = Ui("Box", canvas);
            box.sizeDelta = new Vector2(300, 400);
            var wrap = box.gameObject.AddComponent<WrapLayoutGroup>();
            wrap.padding = new RectOffset(10, 10, 10, 10);
            // The inner width is 300 − 10 − 10 = 280, with 10 between children; these are the
            // figures to check the printed corners against.
            wrap.Spacing = new Vector2(10, 10);

            // A sprite gives each child its preferred size.
            RectTransform[] children = new[] { 100, 140, 60, 120, 80 }.Select(width =>
            {
                RectTransform child = Ui("Child", box);
                // A full-size rect over a texture of that width and 40 high gives a sprite of that
                // size, e.g. 140 by 40.
                child.gameObject.AddComponent<Image>().sprite = Sprite.Create(new Texture2D(width, 40), new Rect(0, 0, width, 40), Vector2.zero);
                return child;
            }).ToArray();
            // The child positions below are read only after this frame.
            EngineHost.Frame();

            foreach (RectTransform child in children)
            {
                // The top-left corner from the box's top-left, down positive.
                var topLeft = new Vector2(child.anchoredPosition.x - child.sizeDelta.x / 2, -child.anchoredPosition.y - child.sizeDelta.y / 2);
                Console.WriteLine($"WrapLayoutGroup child {child.sizeDelta.x} wide in a 300 box: top-left {topLeft}");
            }
        }

        private static void Tweens(Transform canvas)
        {
            Transform rotated = new GameObject("Rotated").transform;
            Transform moved = new GameObject("Moved").transform;
            var image = Ui("Image", canvas).gameObject.AddComponent<Image>();
            RectTransform sized = Ui("Sized", canvas);
            sized.sizeDelta = new Vector2(100, 100);

            rotated.ToRotation(new Vector3(0, 0, 90), 1);
            // Only ToTransform is given a duration, 1 s; position, rotation and scale are chained
            // onto it.
            moved.ToTransform(1).ToPosition(new Vector3(4, 5, 0)).ToRotate(new Vector3(0, 90, 0)).ToScale(Vector3.one * 3);
            image.ToFillAmount(0.25f, 1);
            // sizeDelta starts at 100 by 100, set above, and the target is 40.
            sized.ToImageSize(40, 1);

            // The steps add up to 0.5 and 1.05 s against the 1 s tweens.
            foreach ((string moment, float seconds) in new[] { ("midway", 0.5f), ("end", 0.55f) })
            {
                EngineHost.RunSeconds(seconds);
                Console.WriteLine($"ToRotation {moment}: {rotated.eulerAngles}");
                Console.WriteLine($"ToTransform {moment}: position {moved.position}, rotation {moved.eulerAngles}, scale {moved.localScale}");
                Console.WriteLine($"ToFillAmount {moment}: {image.fillAmount:F2}");
                Console.WriteLine($"ToImageSize {moment}: {sized.sizeDelta}");
            }
        }

        private static void ValuesAndHelpers()
        {
            var value = new RandomizableValue { ConstantValue = 3 };
            Console.WriteLine("RandomizableValue Constant 3: " + value.GetValue());
            value.Mode = RandomizableValue.RandomMode.RandomBetweenTwoConstants;
            value.MinValue = 2;
            value.MaxValue = 4;
            // Five draws, each formatted to two decimals.
            Console.WriteLine("RandomizableValue between 2 and 4: " + string.Join(", ", Enumerable.Range(0, 5).Select(_ => value.GetValue().ToString("F2"))));
            Console.WriteLine("CreateColorPalette(red): " + string.Join(", ", ColorUtilities.CreateColorPalette(Color.red)));
            Console.WriteLine($"GetReadableContrastColor: on white {Color.white.GetReadableContrastColor()}, on black {Color.black.GetReadableContrastColor()}");
            new[] { 1, 2, 3 }.DebugLogArray("DebugLogArray");
            // One value is inside the range and one is outside; the ends 1 and 2 aren't tried.
            Console.WriteLine($"IsBetween(1, 2): 1.5 {1.5f.IsBetween(1, 2)}, 2.5 {2.5f.IsBetween(1, 2)}");
        }

        private static RectTransform Ui(string name, Transform parent)
        {
            // Passing typeof(RectTransform) makes the object's transform a RectTransform, which
            // GetComponent then returns.
            var rect = new GameObject(name, typeof(RectTransform)).GetComponent<RectTransform>();
            // false keeps the local position and size instead of adjusting them to hold the world
            // position.
            rect.SetParent(parent, false);
            return rect;
        }
    }
}
