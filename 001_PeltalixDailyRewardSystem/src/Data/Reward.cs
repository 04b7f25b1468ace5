/*
 * Base reward with an amount and preview sprite; subclasses supply a fixed Id.
 */
using System;
using UnityEngine;

namespace Peltalix.DailyRewardSystem.Data
{
    [Serializable]
    public class Reward
    {
        public int Amount;

        public Sprite Preview;

        [field: SerializeField]
        public virtual string Id { get; }
    }
}
