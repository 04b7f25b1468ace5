/*
 * Plays a one-shot, two-phase click effect on a sprite and then destroys its own GameObject. Phase
 * one picks a random sprite, tweens it to a random opaque colour and scales it toward _firstSize.
 * When that scale tween completes, phase two tweens to _secondColor and _secondSize. The
 * completion of the second scale tween destroys the object. The colour tweens run alongside the
 * scale tweens, and only the scale tweens get _easy.
 */
using Peltalix.Tools.Tween;
using Peltalix.Tools.Tween.Data;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.ClickAnimation
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class FreeClickAnimation : MonoBehaviour
    {
        [SerializeField] private Sprite[] _sprites;

        [SerializeField] private Color32 _firstColorFrom;
        [SerializeField] private Color32 _firstColorTo;

        [SerializeField] private Vector3 _firstSize = new Vector3(1.2f, 1.2f, 1.2f);
        [SerializeField] private float _firstDuration = 0.2f;
        [SerializeField] private Easy _easy;

        [SerializeField] private Color32 _secondColor;
        [SerializeField] private Vector3 _secondSize = new Vector3(0.2f, 0.2f, 0.2f);
        [SerializeField] private float _secondDuration = 0.2f;

        public void Play()
        {
            var spriteRenderer = GetComponent<SpriteRenderer>();
            // _sprites must hold at least one sprite, because an empty array makes index 0 throw.
            spriteRenderer.sprite = _sprites[Random.Range(0, _sprites.Length)];
            var firstColor = new Color32(GetRandom(_firstColorFrom.r, _firstColorTo.r),
                GetRandom(_firstColorFrom.g, _firstColorTo.g), GetRandom(_firstColorFrom.b, _firstColorTo.b), 255);
            spriteRenderer.ToColor(firstColor, _firstDuration);
            transform.ToLocalScale(_firstSize, _firstDuration).SetEasy(_easy)
                .OnComplete(() =>
                {
                    spriteRenderer.ToColor(_secondColor, _secondDuration);
                    transform.ToLocalScale(_secondSize, _secondDuration).SetEasy(_easy)
                        .OnComplete(() => { Destroy(gameObject); });
                });
        }

        /// <summary>
        /// The bytes widen to int, and Unity's int Random.Range excludes the upper bound: from 100
        /// and to 200 give a channel from 100 to 199.
        /// </summary>
        private byte GetRandom(byte from, byte to)
        {
            return (byte)Random.Range(from, to);
        }
    }
}
