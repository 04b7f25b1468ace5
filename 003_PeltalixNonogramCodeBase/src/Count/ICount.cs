/*
 * Contract that returns a Sprite for an integer count.
 */
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.Count
{
    public interface ICount
    {
        Sprite GetSprite(int count);
    }
}
