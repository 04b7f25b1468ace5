/*
 * Maps reward types to sprites by storing each type's full name beside its sprite in a
 * serializable list. Lookups scan the list for the first matching name. SetSprite overwrites the
 * sprite of a pair that already exists and appends a new pair otherwise, so it never adds a second
 * pair for a name already present.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Peltalix.DailyRewardSystem.Data
{
    [CreateAssetMenu(fileName = "RewardViewRepository", menuName = "ScriptableObjects/RewardViewRepository", order = 1)]
    public class RewardViewRepository : ScriptableObject
    {
        public List<RewardSpritePair> Sprites = new List<RewardSpritePair>();

        public Sprite GetSprite(Type rewardType)
        {
            RewardSpritePair pair = Sprites.Find(p => p.RewardTypeName == rewardType.FullName);
            // A type with no stored pair yields a null sprite rather than an error.
            return pair is not null ? pair.Sprite : null;
        }

        public void SetSprite(Type rewardType, Sprite sprite)
        {
            RewardSpritePair pair = Sprites.Find(p => p.RewardTypeName == rewardType.FullName);

            if (pair is not null)
            {
                pair.Sprite = sprite;
            }
            else
            {
                Sprites.Add(new RewardSpritePair()
                {
                    RewardTypeName = rewardType.FullName,
                    Sprite = sprite
                });
            }
        }
        
        [Serializable]
        public class RewardSpritePair
        {
            public string RewardTypeName;
            public Sprite Sprite;
        }
    }
}
