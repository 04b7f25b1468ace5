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

        // The nearest enabled canvas up the hierarchy.
        public Canvas canvas
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();

                    if (c != null && c.isActiveAndEnabled)
                    {
                        return c;
                    }
                }

                return null;
            }
        }

        // Unity's walk up the parents: any raycast filter (a CanvasGroup without blocksRaycasts) rejects the hit.
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }

            bool ignoreParentGroups = false;

            for (Transform t = transform; t != null; t = t.parent)
            {
                bool continueTraversal = true;

                foreach (Component component in t.GetComponents<Component>())
                {
                    if (component is Canvas c && c.overrideSorting)
                    {
                        continueTraversal = false;
                    }

                    if (!(component is ICanvasRaycastFilter filter))
                    {
                        continue;
                    }

                    bool valid = true;

                    if (component is CanvasGroup group)
                    {
                        if (!group.enabled)
                        {
                            continue;
                        }

                        if (!ignoreParentGroups && group.ignoreParentGroups)
                        {
                            ignoreParentGroups = true;
                            valid = filter.IsRaycastLocationValid(sp, eventCamera);
                        }
                        else if (!ignoreParentGroups)
                        {
                            valid = filter.IsRaycastLocationValid(sp, eventCamera);
                        }
                    }
                    else
                    {
                        valid = filter.IsRaycastLocationValid(sp, eventCamera);
                    }

                    if (!valid)
                    {
                        return false;
                    }
                }

                if (!continueTraversal)
                {
                    break;
                }
            }

            return true;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic, ILayoutElement
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        public enum FillMethod
        {
            Horizontal = 0,
            Vertical = 1,
            Radial90 = 2,
            Radial180 = 3,
            Radial360 = 4
        }

        [SerializeField] private Sprite _sprite;
        [SerializeField] private Type _type = Type.Simple;
        [SerializeField] private bool _preserveAspect;
        [SerializeField] private FillMethod _fillMethod = FillMethod.Radial360;
        [SerializeField] private float _fillAmount = 1f;

        public Sprite sprite
        {
            get => _sprite;
            set => _sprite = value;
        }

        public Type type
        {
            get => _type;
            set => _type = value;
        }

        public bool preserveAspect
        {
            get => _preserveAspect;
            set => _preserveAspect = value;
        }

        public FillMethod fillMethod
        {
            get => _fillMethod;
            set => _fillMethod = value;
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
        [SerializeField] private Rect _uvRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get => _texture;
            set => _texture = value;
        }

        public Rect uvRect
        {
            get => _uvRect;
            set => _uvRect = value;
        }
    }

    [RequireComponent(typeof(Graphic))]
    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected Graphic graphic => GetComponent<Graphic>();
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] private Color _effectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] private Vector2 _effectDistance = new Vector2(1f, -1f);

        public Color effectColor
        {
            get => _effectColor;
            set => _effectColor = value;
        }

        public Vector2 effectDistance
        {
            get => _effectDistance;
            set => _effectDistance = value;
        }
    }

    public class Outline : Shadow
    {
    }
}
