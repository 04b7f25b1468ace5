// Stand-in for Unity's UnityEngine.UI graphics: Graphic, MaskableGraphic, Image, RawImage and the Shadow/Outline
// effects. Nothing is drawn; colour, sprite/texture and raycast state are kept and read by raycasts and layout.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color _color = Color.white;
        [SerializeField] private bool _raycastTarget = true;

        public virtual Color color
        {
            get => _color;
            set => _color = value;
        }

        public virtual bool raycastTarget
        {
            get => _raycastTarget;
            set => _raycastTarget = value;
        }

        public RectTransform rectTransform => transform as RectTransform;

        // An active, enabled graphic takes the hit (no raycast filters are modelled).
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            return isActiveAndEnabled;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic, ILayoutElement
    {
        [SerializeField] private Sprite _sprite;
        [SerializeField] private float _fillAmount = 1f;

        public Sprite sprite
        {
            get => _sprite;
            set => _sprite = value;
        }

        public float fillAmount
        {
            get => _fillAmount;
            set => _fillAmount = Mathf.Clamp01(value);
        }

        // Sprite pixels per canvas unit (reference 100 pixels per unit).
        public float pixelsPerUnit => _sprite != null ? _sprite.pixelsPerUnit / 100f : 1f;

        public virtual float minWidth => 0f;
        public virtual float minHeight => 0f;
        /// <summary>
        /// Unity takes the reference pixels per unit from the canvas (100 by default) instead of a
        /// fixed 100, and Sliced or Tiled images prefer their border size. This stub has no image
        /// type, so it always uses the full sprite rect.
        /// </summary>
        public virtual float preferredWidth => _sprite != null ? _sprite.rect.width / pixelsPerUnit : 0f;
        public virtual float preferredHeight => _sprite != null ? _sprite.rect.height / pixelsPerUnit : 0f;
        public virtual float flexibleWidth => -1f;
        public virtual float flexibleHeight => -1f;
        public virtual int layoutPriority => 0;

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture _texture;

        public Texture texture
        {
            get => _texture;
            set => _texture = value;
        }
    }

    [RequireComponent(typeof(Graphic))]
    public abstract class BaseMeshEffect : UIBehaviour
    {
    }

    public class Shadow : BaseMeshEffect
    {
    }

    public class Outline : Shadow
    {
    }
}
