/*
 * Returns the serialized sprite for a 1-based count: count 1 gives _sprites[0], and count 0
 * throws.
 */
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.Count
{
    public class Counter : MonoBehaviour, ICount
    {
        [SerializeField] private Sprite[] _sprites;

        public Sprite GetSprite(int count)
        {
            return _sprites[count - 1];
        }
    }
}
