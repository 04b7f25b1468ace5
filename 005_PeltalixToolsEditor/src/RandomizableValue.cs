/*
 * Holds a serializable float setting that returns either a fixed value or a new random draw on
 * each GetValue call, depending on Mode.
 */
using UnityEngine;

namespace Peltalix.Tools.Editor
{
    [System.Serializable]
    public class RandomizableValue
    {
        public enum RandomMode { Constant, RandomBetweenTwoConstants }
        public RandomMode Mode;
        public float ConstantValue = 1f;
        public float MinValue;
        public float MaxValue = 1f;

        public float GetValue()
        {
            return Mode switch
            {
                RandomMode.Constant => ConstantValue,
                RandomMode.RandomBetweenTwoConstants => Random.Range(MinValue, MaxValue),
                _ => ConstantValue
            };
        }
    }
}
