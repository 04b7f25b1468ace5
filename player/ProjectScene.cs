using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Peltalix.DI;
using Peltalix.GlobalVisual.Shade;
using Peltalix.GlobalVisual.Sounds;
using Peltalix.Nonogram.CodeBase.DI;
using Peltalix.Nonogram.CodeBase.Menu;
using Peltalix.Nonogram.CodeBase.Menu.CreateCustom;
using Peltalix.Nonogram.CodeBase.Menu.CreateCustom.UIItems;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.SavesGeneral.JsonConverters;
using Peltalix.Nonogram.CodeBase.Settings;
using Peltalix.Nonogram.CodeBase.Tooltip;
using Peltalix.Tools.CoroutineHelper;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using static Peltalix.Player.SceneKit;

namespace Peltalix.Player
{
    // The project context: kept across scene loads, built once before scene 0.
    public static class ProjectScene
    {
        public static void Build()
        {
            GameObject root = Go("ProjectContext");
            var context = root.AddComponent<SceneContext>();
            var installer = root.AddComponent<ProjectInstaller>();
            Set(context, ("_installers", new List<MonoInstaller> { installer }), ("_isProjectContext", true));

            var repository = ScriptableObject.CreateInstance<NonogramRepository>();
            repository.name = "NonogramRepository";
            Set(repository, "_nonograms", LoadPuzzles());

            var runner = Go("CoroutineRunner", root.transform).AddComponent<CoroutineRunner>();

            GameObject soundsGo = Go("Sounds", root.transform);
            var sounds = soundsGo.AddComponent<Sounds>();
            var click = new Sounds.SoundClip { Type = SoundType.Click1, Clip = AudioClip.Create("Click1", 4410, 1, 44100, false) };
            Set(sounds, ("_audioSource", soundsGo.AddComponent<AudioSource>()), ("_clips", new List<Sounds.SoundClip> { click }));

            Canvas canvas = Canvas("GlobalCanvas", root.transform, 100);
            var ui = canvas.gameObject.AddComponent<GlobalUiService>();
            BuildSettings(canvas.transform);
            BuildCreatePopup(canvas.transform);
            TooltipView tooltip = BuildTooltip(canvas.transform);

            var shade = Ui("Shade", canvas.transform).gameObject.AddComponent<ImageShade>();
            Image shadeImage = Image("ShadeImage", shade.transform, Color.black);
            shadeImage.gameObject.SetActive(false);
            Set(shade, "_image", shadeImage);

            Set(installer, ("_nonogramRepository", repository), ("_globalUiService", ui), ("_tooltipView", tooltip),
                ("_imageShade", shade), ("_coroutineRunner", runner), ("_sounds", sounds));
        }

        // The bundled puzzles, read with the same converter the game saves puzzles with.
        private static List<NonogramData> LoadPuzzles()
        {
            string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "puzzles.json"));
            var settings = new JsonSerializerSettings { Converters = new List<JsonConverter> { new ColorJsonConverter() } };
            return JsonConvert.DeserializeObject<List<NonogramData>>(json, settings);
        }

        private static void BuildSettings(Transform parent)
        {
            RectTransform root = Popup("SettingsWindow", parent, 900, 1000, out RectTransform panel);
            var window = root.gameObject.AddComponent<SettingsWindow>();
            At(Label("SettingsTitle", panel, "Settings"), 800, 100, 0, 420);

            Toggle showMistakes = At(Toggle("ShowMistakesToggle", panel, "Show mistakes", true), 600, 100, -100, 300);
            Help("ShowMistakesHelp", panel, 300, "Wrong cells are pointed out after the delay.");
            RectTransform delay = Box("MistakesDelay", panel, 800, 100, 0, 170);
            At(Label("MistakesDelayLabel", delay, "Delay, seconds"), 500, 100, -150);
            TMP_InputField delayInput = At(Input("MistakesDelayInput", delay, "5"), 200, 90, 250);
            Toggle trivial = At(Toggle("TrivialLinesToggle", panel, "Trivial lines", true), 600, 100, -100, 40);
            Help("TrivialLinesHelp", panel, 40, "Lines with one placement can be filled at the start.");
            Toggle autoClose = At(Toggle("AutoCloseToggle", panel, "Auto-close lines", true), 600, 100, -100, -90);
            Help("AutoCloseHelp", panel, -90, "Completed lines get their free cells crossed.");

            Set(window, ("_showMistakes", showMistakes), ("_enterMistakesDelayGameObject", delay.gameObject),
                ("_enterMistakesDelayInput", delayInput), ("_foundTrivialLines", trivial), ("_markFreeLines", autoClose),
                ("_backgroundClose", root.Find("SettingsWindowBackground").gameObject.AddComponent<Button>()),
                ("_close", At(Button("SettingsClose", panel, "Close"), 400, 120, 0, -400)));
            root.gameObject.SetActive(false);
        }

        // A help button opening the tooltip with its text and clip.
        private static void Help(string name, Transform panel, float y, string text)
        {
            Button button = At(Button(name, panel, "?"), 100, 100, 380, y);
            Set(button.gameObject.AddComponent<SettingTooltipHandler>(), ("_tooltipText", text), ("_videoClip", Clip(name + "Clip")));
        }

        private static VideoClip Clip(string name)
        {
            var clip = new VideoClip();
            clip.name = name;
            return clip;
        }

        private static void BuildCreatePopup(Transform parent)
        {
            RectTransform root = Popup("CreateCustomNonogramPopup", parent, 1000, 1500, out RectTransform panel);
            var popup = root.gameObject.AddComponent<CreateCustomNonogramPopup>();

            TMP_InputField name = At(Input("NameInput", panel, ""), 700, 100, 0, 620);
            var outline = name.gameObject.AddComponent<Outline>();
            outline.enabled = false;
            Image preview = At(Image("ImagePreview", panel, Color.gray), 400, 400, 0, -320);
            preview.raycastTarget = false;
            var picture = Ui("PreviewImage", preview.transform).gameObject.AddComponent<RawImage>();

            Set(popup, ("_loadFromDeviceImage", At(Button("LoadImageButton", panel, "Load image"), 400, 110, -220, -600)),
                ("_exitButton", At(Button("CreateExitButton", panel, "X"), 100, 100, 450, 700)),
                ("_generateButton", At(Button("GenerateButton", panel, "Generate"), 400, 110, 220, -600)),
                ("_removeImage", At(Button("RemoveImageButton", preview.transform, "X"), 100, 100, 200, 200)),
                ("_isColor", At(Toggle("ColorToggle", panel, "Colour", false), 600, 100, 0, 340)),
                ("_inputField", name), ("_outlineInputField", outline),
                ("_blackWhiteSlider", Slider("BlackWhite", panel, 220, SliderType.Float, 0, 1, 0.5f)),
                ("_maxColorsSlider", Slider("MaxColors", panel, 220, SliderType.Integer, 2, 10, 5)),
                ("_colorSimilarityThresholdSlider", Slider("Similarity", panel, 100, SliderType.Float, 0.01f, 1, 0.1f)),
                ("_minPixelPerColorSlider", Slider("MinPixels", panel, -20, SliderType.Integer, 1, 100, 1)),
                ("_inputSizeWight", Size("WidthInput", panel, -200)), ("_inputSizeHeight", Size("HeightInput", panel, 200)),
                ("_rawImage", picture));
            root.gameObject.SetActive(false);
        }

        // A size field (0..80, 10 by default): InputSize on its own input.
        private static InputSize Size(string name, Transform panel, float x)
        {
            TMP_InputField input = At(Input(name, panel, "10"), 300, 100, x, 480);
            var size = input.gameObject.AddComponent<InputSize>();
            Set(size, ("_inputField", input), ("_maxSize", 80), ("_defaultSize", 10));
            return size;
        }

        // "<name>Slider" (Slider + NonogramSlider) with its "<name>Input" field.
        private static NonogramSlider Slider(string name, Transform panel, float y, SliderType type, float min, float max, float value)
        {
            Slider slider = At(SceneKit.Slider(name + "Slider", panel, min, max, value), 600, 80, -100, y);
            TMP_InputField input = At(Input(name + "Input", slider.transform, ""), 160, 80, 400);
            var view = slider.gameObject.AddComponent<NonogramSlider>();
            Set(view, ("_slider", slider), ("_input", input), ("_type", type), ("_minValue", min), ("_maxValue", max), ("_defaultValue", value));
            return view;
        }

        private static TooltipView BuildTooltip(Transform parent)
        {
            RectTransform root = Ui("Tooltip", parent);
            var view = root.gameObject.AddComponent<TooltipView>();
            Image background = Image("TooltipBackground", root, Color.clear);
            RectTransform box = Box("TooltipBox", root, 700, 500);
            box.gameObject.AddComponent<Image>().color = Color.white;
            var positioning = box.gameObject.AddComponent<TooltipPositioning>();
            TextMeshProUGUI text = At(Label("TooltipText", box, ""), 660, 140, 0, 160);
            RectTransform video = Box("TooltipVideo", box, 400, 300, 0, -60);
            video.gameObject.AddComponent<RawImage>();
            Set(view, ("_tooltip", positioning), ("_background", background), ("_backgroundButton", background.gameObject.AddComponent<Button>()),
                ("_text", text), ("_videoPlayer", video.gameObject.AddComponent<VideoPlayer>()));
            root.gameObject.SetActive(false);
            return view;
        }
    }
}
