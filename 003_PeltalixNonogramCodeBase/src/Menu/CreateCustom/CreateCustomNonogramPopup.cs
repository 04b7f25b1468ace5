/*
 * Collects settings for a new custom nonogram and launches the editor scene. Start hooks every
 * widget and the gallery loader to handlers that copy each change into a draft struct, then seeds
 * the draft from the widgets' current values; OnDestroy unhooks the same set. Initialize supplies
 * the nonogram data that generation starts from. Generation builds either an empty grid or one
 * from the loaded image, depending on whether a preview is set, stores new copies in
 * GlobalSharedData and loads scene 1 behind a shade.
 */
using Peltalix.DI;
using Peltalix.GlobalVisual.Shade;
using Peltalix.Nonogram.CodeBase.CreateNonogram;
using Peltalix.Nonogram.CodeBase.CreateNonogram.Data;
using Peltalix.Nonogram.CodeBase.CreateNonogram.LoadFromGallery;
using Peltalix.Nonogram.CodeBase.Menu.CreateCustom.UIItems;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.SharedData;
using Peltalix.Nonogram.CodeBase.UI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.Menu.CreateCustom
{
    public class CreateCustomNonogramPopup : BaseWindow
    {
        [Inject] private IGalleryLoader _galleryLoader;
        [Inject] private IShade _shade;

        [SerializeField] private Button _loadFromDeviceImage;
        [SerializeField] private Button _exitButton;
        [SerializeField] private Button _generateButton;

        [SerializeField] private Button _removeImage;

        [SerializeField] private Toggle _isColor;

        [SerializeField] private TMP_InputField _inputField;
        [SerializeField] private Outline _outlineInputField;
        [SerializeField] private NonogramSlider _blackWhiteSlider;
        [SerializeField] private NonogramSlider _maxColorsSlider;
        [SerializeField] private NonogramSlider _colorSimilarityThresholdSlider;
        [SerializeField] private NonogramSlider _minPixelPerColorSlider;
        [SerializeField] private InputSize _inputSizeWight;
        [SerializeField] private InputSize _inputSizeHeight;
        [SerializeField] private RawImage _rawImage;

        /// <summary>
        /// Mutable settings struct. Each handler below overwrites one field, and GenerateNonogram
        /// reads it as a whole.
        /// </summary>
        private CustomNonogramDraftData _customNonogramDraftData;

        /// <summary>
        /// Set by Initialize and replaced by the generated result. It is cleared on exit, or after
        /// LoadScene is called.
        /// </summary>
        private NonogramData _currentNonogramData;


        private void Start()
        {
            _exitButton.onClick.AddListener(ExitButtonClick);
            _generateButton.onClick.AddListener(GenerateNonogram);
            _removeImage.onClick.AddListener(OnRemovePreview);

            _loadFromDeviceImage.onClick.AddListener(OnLoadFromDeviceImageClick);
            _isColor.onValueChanged.AddListener(OnChangedIsColor);

            _inputField.onValueChanged.AddListener(OnChangeName);
            _inputSizeWight.OnSizeChanged += OnWightChanged;
            _inputSizeHeight.OnSizeChanged += OnHeightChanged;
            _blackWhiteSlider.OnValueChanged += OnChangeBlackWhite;
            _maxColorsSlider.OnValueChanged += OnChangeMaxColors;
            _colorSimilarityThresholdSlider.OnValueChanged += OnChangeColorSimilarityThreshold;
            _minPixelPerColorSlider.OnValueChanged += OnChangeMinPixelsPerColor;
            _galleryLoader.OnImageLoaded += OnImageLoaded;
            _galleryLoader.OnError += OnErrorImageLoaded;

            // Runs before the draft is seeded; the struct's IsColor it sets is set again just
            // below.
            OnChangedIsColor(_isColor.isOn);
            // Reads the Value each widget set in its own Awake, so the draft matches what the
            // widgets show before any edit.
            _customNonogramDraftData = new CustomNonogramDraftData(_inputField.text, _inputSizeWight.Value,
                _inputSizeHeight.Value, _isColor.isOn,
                (int)_maxColorsSlider.Value,
                _colorSimilarityThresholdSlider.Value,
                (int)_minPixelPerColorSlider.Value, _blackWhiteSlider.Value);
            // The preview container stays hidden until an image loads.
            _rawImage.transform.parent.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            _exitButton.onClick.RemoveListener(ExitButtonClick);
            _generateButton.onClick.RemoveListener(GenerateNonogram);
            _removeImage.onClick.RemoveListener(OnRemovePreview);

            _inputSizeWight.OnSizeChanged -= OnWightChanged;
            _inputSizeHeight.OnSizeChanged -= OnHeightChanged;
            _inputField.onValueChanged.RemoveListener(OnChangeName);
            _isColor.onValueChanged.RemoveListener(OnChangedIsColor);
            _loadFromDeviceImage.onClick.RemoveListener(OnLoadFromDeviceImageClick);
            _blackWhiteSlider.OnValueChanged -= OnChangeBlackWhite;
            _maxColorsSlider.OnValueChanged -= OnChangeMaxColors;
            _colorSimilarityThresholdSlider.OnValueChanged -= OnChangeColorSimilarityThreshold;
            _minPixelPerColorSlider.OnValueChanged -= OnChangeMinPixelsPerColor;
            _galleryLoader.OnImageLoaded -= OnImageLoaded;
            _galleryLoader.OnError -= OnErrorImageLoaded;
        }

        public void Initialize(NonogramData nonogramData)
        {
            _currentNonogramData = nonogramData;
        }

        private void GenerateNonogram()
        {
            // An empty name blocks generation and lights the outline, which OnChangeName turns off
            // again once text is typed.
            if (string.IsNullOrEmpty(_inputField.text))
            {
                _outlineInputField.enabled = true;
                return;
            }

            NonogramData changedNonogramData = null;

            // No preview means no image was loaded or it was removed, so an empty grid of the
            // draft's size is built instead.
            if (_customNonogramDraftData.Preview == null)
            {
                changedNonogramData =
                    NonogramCreator.CreateEmptyNonogram(_currentNonogramData, _customNonogramDraftData);
            }
            else
            {
                changedNonogramData =
                    NonogramCreator.CreateNonogramFromImage(_currentNonogramData, _customNonogramDraftData);
            }

            _currentNonogramData = changedNonogramData;

            // The scene switch runs in the shade callback after 0.5. The stored values are built
            // fresh from the current data and the draft, and the field is cleared only after
            // LoadScene is called.
            _shade.ShadeIn(() =>
            {
                Hide();
                GlobalSharedData.CreatingNonogram = new NonogramData(_currentNonogramData);
                GlobalSharedData.DraftData = new CustomNonogramDraftData(_customNonogramDraftData);
                SceneManager.LoadScene(1);

                _currentNonogramData = null;
            }, 0.5f);
            // Runs straight away, before the shade callback.
            Debug.Log(_customNonogramDraftData.ToString());
        }

        #region Handlers

        private void ExitButtonClick()
        {
            // Drops the data passed to Initialize, so a later open starts without it unless
            // Initialize is called again.
            _currentNonogramData = null;
            Hide();
        }

        private void OnHeightChanged(int y)
        {
            _customNonogramDraftData.Height = y;
        }

        private void OnWightChanged(int x)
        {
            _customNonogramDraftData.Width = x;
        }

        private void OnChangeName(string nonogramName)
        {
            // The outline shows exactly while the name is empty, matching the check in
            // GenerateNonogram.
            _outlineInputField.enabled = string.IsNullOrEmpty(nonogramName);
            _customNonogramDraftData.Name = nonogramName;
        }

        private void OnChangeBlackWhite(float value)
        {
            _customNonogramDraftData.BlackWhiteThreshold = value;
        }

        private void OnChangeMaxColors(float value)
        {
            // The cast truncates, so 7.9 becomes 7.
            _customNonogramDraftData.MaxColors = (int)value;
        }

        private void OnChangeColorSimilarityThreshold(float value)
        {
            _customNonogramDraftData.ColorSimilarityThreshold = value;
        }

        private void OnChangeMinPixelsPerColor(float value)
        {
            _customNonogramDraftData.MinPixelPerColor = (int)value;
        }


        private void OnLoadFromDeviceImageClick()
        {
            _galleryLoader.OpenGallery();
        }

        private void OnChangedIsColor(bool isOn)
        {
            _customNonogramDraftData.IsColor = isOn;
            // The black-and-white threshold applies only in monochrome mode, and the three colour
            // sliders only in colour mode.
            _blackWhiteSlider.gameObject.SetActive(!isOn);
            _maxColorsSlider.gameObject.SetActive(isOn);
            _colorSimilarityThresholdSlider.gameObject.SetActive(isOn);
            _minPixelPerColorSlider.gameObject.SetActive(isOn);
        }

        private void OnImageLoaded(Texture2D texture)
        {
            _rawImage.texture = texture;
            _rawImage.transform.parent.gameObject.SetActive(true);

            // The sprite spans the whole texture with a centred pivot at 100 pixels per unit. A
            // non-null Preview switches GenerateNonogram to the image path.
            _customNonogramDraftData.Preview = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                new Vector2(0.5f, 0.5f), 100.0f);
        }

        private void OnRemovePreview()
        {
            // Destroys the loaded texture shown in the raw image, then clears Preview so
            // generation falls back to an empty grid.
            Destroy(_rawImage.texture);
            _rawImage.transform.parent.gameObject.SetActive(false);
            _customNonogramDraftData.Preview = null;
        }

        private void OnErrorImageLoaded(string obj)
        {
            // Only logs; any earlier preview and the draft are left as they were.
            Debug.LogError("Error of load image: " + obj);
        }

        #endregion
    }
}
