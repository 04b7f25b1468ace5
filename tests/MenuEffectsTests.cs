/*
 * Drives the menu with simulated mouse input and single engine frames, then reads back live
 * objects. The first test taps once over a UI icon and once over the click handler, then samples
 * the spawned effect every frame until it is destroyed. The second test hides and reshows the
 * ElementShower screen and checks its fade and slide, both part-way through and at rest. Press
 * spends three frames: it moves the pointer, then presses, then releases, so each input state
 * falls on its own frame.
 */
using Peltalix.GlobalVisual.BaseUIAnimation.Buttons;
using Peltalix.Nonogram.CodeBase.ClickAnimation;
using Peltalix.Player;
using Peltalix.Tests;
using UnityEngine;
using Xunit;

// The menu's click effect and the main screen's ElementShower, through the start.
public class MenuEffectsTests
{
    [Fact]
    public void TapOffUiSpawnsAnEffectThatGrowsShrinksAndGoes()
    {
        new Game();
        var handler = Object.FindObjectOfType<FreeClickHandler>();

        // A tap over a UI icon must spawn no effect.
        Press(PointerSimulator.ScreenCenter(GameObject.Find("CoinsIcon")));
        Assert.Null(handler.GetComponentInChildren<FreeClickAnimation>());
        // Projecting the handler's world position gives a screen point off the UI, and a tap there
        // does spawn an effect.
        Press(Camera.main.WorldToScreenPoint(handler.transform.position));
        var effect = handler.GetComponentInChildren<FreeClickAnimation>();
        var sprite = effect.GetComponent<SpriteRenderer>();
        float largest = 0;
        float last = 0;
        Color tint = default;

        // At most 40 frames are sampled. Unity's overloaded == makes a destroyed effect equal
        // null, which ends the loop.
        for (int i = 0; i < 40 && effect != null; i++)
        {
            last = effect.transform.localScale.x;

            if (last > largest)
            {
                // The tint is kept from the frame with the largest scale, so it is read at the
                // effect's peak.
                largest = last;
                tint = sprite.color;
            }

            EngineHost.Frame();
        }

        Assert.True(effect == null);
        Assert.InRange(largest, 1.19f, 1.21f);
        Assert.True(tint.r < 1 && tint.b == 1 && tint.a == 1, tint.ToString());
        // The last scale seen before the effect is destroyed lies between 0.19 and 0.35, which
        // shows it shrank before it went.
        Assert.InRange(last, 0.19f, 0.35f);
    }

    [Fact]
    public void MainScreenFadesAndSlidesInWhenShown()
    {
        var game = new Game();
        var screen = (RectTransform)Object.FindObjectOfType<ElementShower>().transform;
        game.Run("click Card_Tinny");
        Assert.False(screen.gameObject.activeInHierarchy);
        var group = screen.GetComponent<CanvasGroup>();
        // The rest position is read while the screen is hidden, before any slide moves it.
        Vector2 rest = screen.anchoredPosition;

        PointerSimulator.Click(GameObject.Find("LevelsBack"));
        EngineHost.RunFrames(5);
        Assert.True(screen.gameObject.activeInHierarchy);
        // Five frames in, alpha is strictly between 0 and 1, and the screen sits 1 to 49 units
        // below rest.
        Assert.InRange(group.alpha, 0.01f, 0.99f);
        Assert.InRange(screen.anchoredPosition.y, rest.y - 49, rest.y - 1);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(1, group.alpha);
        Assert.Equal(rest, screen.anchoredPosition);

        // Shown again mid-slide, it still comes to rest in its place.
        screen.gameObject.SetActive(false);
        screen.gameObject.SetActive(true);
        EngineHost.RunFrames(5);
        screen.gameObject.SetActive(false);
        screen.gameObject.SetActive(true);
        EngineHost.RunSeconds(0.6f);
        Assert.Equal(rest, screen.anchoredPosition);
    }

    // The mouse pressed and released at a screen point, as a tap.
    private static void Press(Vector2 point)
    {
        Input.SetMousePosition(point);
        EngineHost.Frame();
        Input.SetMouseButton(0, true);
        EngineHost.Frame();
        Input.SetMouseButton(0, false);
        EngineHost.Frame();
    }
}
