/*
 * Builds the menu scene entirely in code. It creates a scene context with a menu installer and a
 * daily reward installer, a camera, an event system, a background click handler and one canvas.
 * The canvas holds the main screen, two level list windows, a top bar, three popups and the daily
 * reward panel. Each object is created, given its components, and has its serialized fields filled
 * through Set. Small builders (Grid, UiPrefab, Score, LevelWindow) repeat the common layouts. The
 * reward data, reward view repository and cheats asset are cached in static fields, so repeated
 * Build calls in one session share the same instances.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Peltalix.DailyRewardSystem.Data;
using Peltalix.DailyRewardSystem.Data.Rewards;
using Peltalix.DailyRewardSystem.Realisation.DI;
using Peltalix.DailyRewardSystem.Realisation.Score;
using Peltalix.DailyRewardSystem.Realisation.Time;
using Peltalix.DailyRewardSystem.Realisation.Views;
using Peltalix.DI;
using Peltalix.GlobalVisual.BaseUIAnimation.Buttons;
using Peltalix.Nonogram.CodeBase.ClickAnimation;
using Peltalix.Nonogram.CodeBase.Menu.CreateCustom;
using Peltalix.Nonogram.CodeBase.Menu.DI;
using Peltalix.Nonogram.CodeBase.Menu.Levels;
using Peltalix.Nonogram.CodeBase.Menu.Main;
using Peltalix.Nonogram.CodeBase.Menu.UIServices;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.BottomPanel;
using Peltalix.Nonogram.CodeBase.UI.Animation;
using Peltalix.Tools.Tween.Data;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Peltalix.Player.SceneKit;

namespace Peltalix.Player
{
    // Scene 0: the menu with its level lists, custom puzzles and daily rewards.
    public static class MenuScene
    {
        /// <summary>
        /// Cached reward table, created by RewardData on first use and returned unchanged
        /// afterwards.
        /// </summary>
        private static DailyRewardSystemData _rewards;
        /// <summary>
        /// Cached sprite lookup for reward types, created by RewardViews on first use.
        /// </summary>
        private static RewardViewRepository _rewardViewRepository;
        /// <summary>
        /// Backing field for Cheats; it stays null until the property is first read.
        /// </summary>
        private static CheatsData _cheats;

        // The cheats asset (time offset), made once per session as the asset would be.
        public static CheatsData Cheats
        {
            get
            {
                // The asset is created lazily, so every reader in the session, including each
                // Build call, gets the same instance and the same offset.
                if (_cheats == null)
                {
                    _cheats = ScriptableObject.CreateInstance<CheatsData>();
                    _cheats.name = "CheatsData";
                    // The tester's time offset in days (env CHEAT_DAYS), as set on the asset in the inspector.
                    double.TryParse(Environment.GetEnvironmentVariable("CHEAT_DAYS"), NumberStyles.Float, CultureInfo.InvariantCulture, out double days);
                    // If CHEAT_DAYS is unset or not a number, TryParse leaves days at 0 and the
                    // offset is zero. For example, "1.5" gives 1.5 days, which is 36 hours. The
                    // invariant culture makes '.' the decimal separator on every machine, so "1,5"
                    // fails to parse and yields no offset.
                    _cheats.AdditionalDateTime = TimeSpan.FromDays(days);
                }

                return _cheats;
            }
        }

        /// <summary>
        /// The reward installer gets its data, views and cheats immediately. The menu installer
        /// gets its window and popup services only at the end, because those services are built
        /// further down.
        /// </summary>
        public static void Build()
        {
            GameObject contextGo = Go("SceneContext");
            var context = contextGo.AddComponent<SceneContext>();
            var menuInstaller = contextGo.AddComponent<MenuInstaller>();
            var rewardInstaller = contextGo.AddComponent<DailyRewardInstaller>();
            // Both installers go into the context's list, the menu installer first and the reward
            // installer second.
            Set(context, "_installers", new List<MonoInstaller> { menuInstaller, rewardInstaller });
            Set(rewardInstaller, ("_dailyRewardSystemData", RewardData()), ("_rewardViewRepository", RewardViews()), ("_cheatsData", Cheats));

            MainCamera();
            Go("EventSystem").AddComponent<EventSystem>();

            // The click effect on the free background: a collider over the whole view, its object at the bottom strip.
            GameObject free = Go("FreeClickHandler");
            // The object sits at y -8.6 and the collider offset is +8.6. The two cancel, so the
            // 10.8 by 19.2 collider is centred on the world origin.
            free.transform.position = new Vector3(0, -8.6f, 0);
            var collider = free.AddComponent<BoxCollider2D>();
            collider.size = new Vector2(10.8f, 19.2f);
            collider.offset = new Vector2(0, 8.6f);
            Set(free.AddComponent<FreeClickHandler>(), "_prefab", ClickEffect());

            Canvas canvas = Canvas("MenuCanvas", null, 0);
            var windows = Ui("Windows", canvas.transform).gameObject.AddComponent<WindowUiService>();
            BuildMainScreen(windows.transform);
            // The plain level select window starts hidden. Its return value is not kept, because
            // nothing else in the scene is wired to it here.
            LevelWindow("SelectLevelWindow", windows.transform, false).gameObject.SetActive(false);
            // This cast holds because passing true makes LevelWindow add a CustomsNonogramWindow
            // rather than a SelectLevelWindow.
            CustomsNonogramWindow customs = (CustomsNonogramWindow)LevelWindow("CustomsNonogramWindow", windows.transform, true);
            // Only the custom puzzles window gets a create button, placed near its bottom edge.
            Set(customs, "_createNewNonogramButton", At(Button("CustomsCreateButton", customs.transform, "Create"), 400, 120, 0, -820));
            customs.gameObject.SetActive(false);

            // The top bar spans the canvas width of 1080 and sits at y 870. Coins, gems and
            // settings are spread across it at x -350, -20 and 400.
            RectTransform top = Box("TopBar", canvas.transform, 1080, 150, 0, 870);
            Score<CoinsScoreView>("Coins", top, -350);
            Score<GemsScoreView>("Gems", top, -20);
            At(Button("SettingsButton", top, "Settings"), 200, 120, 400).gameObject.AddComponent<SettingsButton>();

            var popups = Ui("Popups", canvas.transform).gameObject.AddComponent<PopupUIService>();
            BuildPopups(popups.transform);
            BuildDailyReward(canvas.transform);

            // This runs last, so both services already have their full child hierarchy when the
            // installer receives them.
            Set(menuInstaller, ("_windowUiService", windows), ("_popupUIService", popups));
        }

        /// <summary>
        /// The main screen gets an ElementShower that plays when the screen is enabled. It animates
        /// over 0.5 seconds from an offset of 50 units below, using a cubic ease-out. MainScreen
        /// receives the create button, the category card template and the grid that holds the
        /// cards.
        /// </summary>
        private static void BuildMainScreen(Transform parent)
        {
            RectTransform root = Ui("MainScreen", parent);
            var screen = root.gameObject.AddComponent<MainScreen>();
            Set(root.gameObject.AddComponent<ElementShower>(), ("_playOnEnable", true), ("_canvasGroup", root.gameObject.AddComponent<CanvasGroup>()),
                ("_rectTransform", root), ("_duration", 0.5f), ("_offset", new Vector2(0, -50)), ("_easy", Easy.EaseOutCubic));
            At(Label("MenuTitle", root, "Nonogram"), 800, 120, 0, 720);
            // Three columns of 310-wide cells with 20 units of spacing need 3*310 + 2*20 = 970
            // units, which fits the 1000-wide container.
            RectTransform categories = Grid("Categories", root, 1000, 1100, 0, 100, new Vector2(310, 380), 3);

            // The category card template has a root button, a preview image and a name label, all
            // handed to its Category component.
            GameObject card = UiPrefab("Category", 310, 380);
            var cardButton = card.AddComponent<Button>();
            var preview = At(Ui("CategoryPreview", card.transform).gameObject.AddComponent<RawImage>(), 280, 280, 0, 30);
            // The preview ignores raycasts so that taps on the picture reach the card's button
            // underneath.
            preview.raycastTarget = false;
            Set(card.AddComponent<Category>(), ("_preview", preview), ("_name", At(Label("CategoryName", card.transform, ""), 300, 60, 0, -155)),
                ("_button", cardButton));

            Set(screen, ("_createNewNonogramButton", At(Button("CreateButton", root, "Create"), 500, 120, 0, -600)),
                ("_categoryPrefab", card.GetComponent<Category>()), ("_categoryContainer", categories));
        }

        // A level list window sliding in, with a back button, its item container and the item prefab.
        private static LevelWindow LevelWindow(string name, Transform parent, bool customs)
        {
            RectTransform root = Ui(name, parent);
            // The customs flag picks the window component, the name prefix of the children and the
            // item template's name. The layout, animation and item fields are otherwise identical
            // for both windows.
            LevelWindow window = customs ? root.gameObject.AddComponent<CustomsNonogramWindow>() : root.gameObject.AddComponent<SelectLevelWindow>();
            Set(root.gameObject.AddComponent<SlideWindowAnimation>(), ("_content", root), ("_duration", 0.3f), ("_easy", Easy.EaseOutCubic));
            string prefix = customs ? "Customs" : "Levels";
            Image(prefix + "Background", root, new Color(0.95f, 0.95f, 0.95f, 1));
            // Three columns of 300-wide cells plus 2*20 spacing total 940 units, inside the
            // 1000-wide container.
            RectTransform items = Grid(prefix + "Items", root, 1000, 1400, 0, 0, new Vector2(300, 380), 3);

            GameObject item = UiPrefab(customs ? "CustomItem" : "LevelItem", 300, 380);
            var button = item.AddComponent<Button>();
            var preview = At(Ui("LevelPreview", item.transform).gameObject.AddComponent<RawImage>(), 260, 260, 0, 40);
            // As with category cards, the preview passes taps through to the item's button.
            preview.raycastTarget = false;
            Set(item.AddComponent<SelectLevelItem>(), ("_preview", preview), ("_size", At(Label("LevelSize", item.transform, ""), 280, 40, 0, -120)),
                ("_name", At(Label("LevelName", item.transform, ""), 280, 40, 0, -165)), ("_button", button));

            // The back button sits at the top left, at x -400 and y 820. The window receives it
            // along with the item template and the container.
            Set(window, ("_backButton", At(Button(prefix + "Back", root, "Back"), 200, 120, -400, 820)),
                ("_levelItemPrefab", item.GetComponent<SelectLevelItem>()), ("_levelItemsContainer", items));
            return window;
        }

        private static void BuildPopups(Transform parent)
        {
            // Popup returns the popup root and also its inner panel through the out parameter. The
            // buttons and text are placed on that panel.
            RectTransform start = Popup("ConfirmationStartLevel", parent, 800, 600, out RectTransform panel);
            At(Label("ConfirmationStartText", panel, "Level completed"), 700, 100, 0, 200);
            Set(start.gameObject.AddComponent<ConfirmationStartLevel>(), ("_restartButton", At(Button("RestartButton", panel, "Restart"), 300, 120, -170, -100)),
                ("_viewButton", At(Button("ViewButton", panel, "View"), 300, 120, 170, -100)),
                ("_close", At(Button("ConfirmationClose", panel, "X"), 100, 100, 350, 250)));
            // Each popup is wired while active and then switched off, so it starts hidden.
            start.gameObject.SetActive(false);

            // The same panel variable is reused, and each Popup call overwrites it with that
            // popup's own panel.
            RectTransform select = Popup("OnSelectCustomNonogramPopup", parent, 800, 700, out panel);
            Set(select.gameObject.AddComponent<OnSelectCustomNonogramPopup>(), ("_edit", At(Button("EditButton", panel, "Edit"), 500, 120, 0, 200)),
                ("_delete", At(Button("DeleteButton", panel, "Delete"), 500, 120, 0, 0)),
                ("_duplicate", At(Button("DuplicateButton", panel, "Duplicate"), 500, 120, 0, -200)));
            select.gameObject.SetActive(false);

            RectTransform delete = Popup("ConfirmationDeletePopup", parent, 800, 500, out panel);
            At(Label("ConfirmationDeleteText", panel, "Delete this puzzle?"), 700, 100, 0, 150);
            Set(delete.gameObject.AddComponent<ConfirmationDeletePopup>(), ("_accept", At(Button("AcceptDeleteButton", panel, "Delete"), 300, 120, -170, -100)),
                ("_exit", At(Button("ExitDeleteButton", panel, "Cancel"), 300, 120, 170, -100)));
            delete.gameObject.SetActive(false);
        }

        /// <summary>
        /// The generic type lets coins and gems share one layout: a 300 by 100 box with the value
        /// text to the right and the icon to the left. The fields are filled by the names ScoreText
        /// and Icon.
        /// </summary>
        private static void Score<T>(string name, Transform parent, float x) where T : ScoreViewBase
        {
            RectTransform box = Box(name, parent, 300, 100, x);
            Set(box.gameObject.AddComponent<T>(), ("ScoreText", At(Label(name + "Text", box, "0"), 200, 100, 50)),
                ("Icon", At(Image(name + "Icon", box, Color.white), 80, 80, -110)));
        }

        // The reward panel: active at start (it hides itself), day tiles built from the DayView prefab.
        private static void BuildDailyReward(Transform parent)
        {
            RectTransform root = Ui("DailyReward", parent);
            var view = root.gameObject.AddComponent<DailyRewardView>();
            // This dark, 70% opaque backdrop gets a Button at the end. That button becomes the
            // panel's close-on-background-tap control.
            Image background = Image("DailyRewardBackground", root, new Color(0, 0, 0, 0.7f));
            Image panel = At(Image("DailyRewardPanel", root, Color.white), 1000, 1200);
            At(Label("DailyRewardTitle", panel.transform, "Daily reward"), 900, 100, 0, 520);
            // Four columns of 220-wide cells plus 3*20 spacing total 940 units within 960, so the
            // seven days form a row of four and a row of three.
            RectTransform days = Grid("Days", panel.transform, 960, 820, 0, 40, new Vector2(220, 260), 4);

            GameObject reward = UiPrefab("RewardView", 200, 60);
            Set(reward.AddComponent<RewardView>(), ("_preview", At(Image("RewardIcon", reward.transform, Color.white), 50, 50, -60)),
                ("_amount", At(Label("RewardAmount", reward.transform, ""), 120, 60, 40)));

            GameObject day = UiPrefab("DayView", 220, 260);
            var dayButton = day.AddComponent<Button>();
            Image custom = At(Image("CustomPreview", day.transform, Color.white), 160, 160, 0, -20);
            custom.raycastTarget = false;
            // The custom preview and the rewards box occupy the same spot on the tile. The
            // vertical layout stacks the RewardView entries added to the box.
            RectTransform rewards = Box("Rewards", day.transform, 200, 160, 0, -20);
            rewards.gameObject.AddComponent<VerticalLayoutGroup>();
            // The received mark sits at the tile's top-right corner and ignores raycasts, so taps
            // still reach the day button.
            Image mark = At(Image("ReceivedMark", day.transform, Color.green), 60, 60, 70, 90);
            mark.raycastTarget = false;
            Set(day.AddComponent<DayView>(), ("_background", day.GetComponent<Image>()), ("_customPreview", custom), ("_completedMark", mark.gameObject),
                ("_rewardParent", rewards), ("_numberOfDay", At(Label("DayNumber", day.transform, ""), 200, 50, 0, 100)),
                ("_rewardView", reward.GetComponent<RewardView>()), ("_button", dayButton),
                ("_activeState", Placeholder("DayActive")), ("_disableState", Placeholder("DayDisabled")));

            // DailyRewardView receives the day container, the DayView template, a claim button at
            // the panel bottom and the backdrop button.
            Set(view, ("_dayParent", days), ("_dayView", day.GetComponent<DayView>()),
                ("_claimButton", At(Button("ClaimButton", panel.transform, "Claim"), 400, 120, 0, -500)),
                ("_backgroundClose", background.gameObject.AddComponent<Button>()));
        }

        /// <summary>
        /// Builds a box with a fixed column count, 20-unit spacing in both directions and children
        /// aligned to the top centre. Callers choose the cell size so that the columns fit the
        /// width.
        /// </summary>
        private static RectTransform Grid(string name, Transform parent, float width, float height, float x, float y, Vector2 cell, int columns)
        {
            RectTransform rect = Box(name, parent, width, height, x, y);
            var grid = rect.gameObject.AddComponent<GridLayoutGroup>();
            grid.cellSize = cell;
            grid.spacing = new Vector2(20, 20);
            grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            grid.constraintCount = columns;
            grid.childAlignment = TextAnchor.UpperCenter;
            return rect;
        }

        // A UI prefab root with a white background image.
        private static GameObject UiPrefab(string name, float width, float height)
        {
            // The RectTransform is added before the Image and given the requested size, which the
            // helpers then use to lay out the prefab's children.
            GameObject go = Prefab(name);
            go.AddComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            go.AddComponent<Image>();
            return go;
        }

        private static FreeClickAnimation ClickEffect()
        {
            GameObject go = Prefab("ClickEffect");
            go.AddComponent<SpriteRenderer>();
            var effect = go.AddComponent<FreeClickAnimation>();
            // The effect uses one placeholder sprite and moves from a light blue to white. Its
            // second colour is white with zero alpha.
            Set(effect, ("_sprites", new[] { Placeholder("ClickEffect") }), ("_firstColorFrom", new Color32(150, 150, 255, 255)),
                ("_firstColorTo", new Color32(255, 255, 255, 255)), ("_easy", Easy.EaseOutCubic), ("_secondColor", new Color32(255, 255, 255, 0)));
            return effect;
        }

        private static DailyRewardSystemData RewardData()
        {
            // Returning the cached asset means repeated calls never rebuild the seven days.
            if (_rewards != null)
            {
                return _rewards;
            }

            _rewards = ScriptableObject.CreateInstance<DailyRewardSystemData>();
            _rewards.name = "DailyRewardSystemData";
            _rewards.Time = new OnlineDateTime();
            _rewards.Type = DailyRewardSystemType.Week;
            _rewards.Days = new List<Day>();

            // Day i pays 100*(i+1) coins, so the week runs from 100 to 700.
            for (int i = 0; i < 7; i++)
            {
                var rewards = new List<Reward> { new CoinReward { Amount = 100 * (i + 1) } };

                // Gems are added for i = 2, 5 and 6. Integer division gives 5*3/3 = 5, 5*6/3 = 10
                // and 5*7/3 = 11. The index 6 case is needed because 6 % 3 is 0.
                if (i % 3 == 2 || i == 6)
                {
                    rewards.Add(new GemReward { Amount = 5 * (i + 1) / 3 });
                }

                // The last day shows a chest picture instead of its reward list.
                _rewards.Days.Add(new Day { Rewards = rewards, UseCustomPreview = i == 6, CustomPreview = i == 6 ? Placeholder("Chest") : null });
            }

            return _rewards;
        }

        private static RewardViewRepository RewardViews()
        {
            if (_rewardViewRepository == null)
            {
                _rewardViewRepository = ScriptableObject.CreateInstance<RewardViewRepository>();
                _rewardViewRepository.name = "RewardViewRepository";
                // Coins and gems each get a placeholder sprite. These are the only two reward
                // types that RewardData creates.
                _rewardViewRepository.SetSprite(typeof(CoinReward), Placeholder("Coin"));
                _rewardViewRepository.SetSprite(typeof(GemReward), Placeholder("Gem"));
            }

            return _rewardViewRepository;
        }
    }
}
