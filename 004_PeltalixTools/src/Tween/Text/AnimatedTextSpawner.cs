/*
 * Keeps a growing pool of AnimatedText instances. SpawnText reuses the first free one or
 * instantiates a new copy of the prefab, and either way applies the settings and calls StartUse
 * before returning it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Peltalix.Tools.Tween.Text.Data;

namespace Peltalix.Tools.Tween.Text
{
    public class AnimatedTextSpawner
    {
        private AnimatedText _defaultPrefab;
        private List<AnimatedText> _spawnedTexts = new List<AnimatedText>();
        
        public AnimatedTextSpawner(AnimatedText defaultPrefab)
        {
            _defaultPrefab = defaultPrefab;
        }

        public AnimatedText SpawnText(AnimatedTextSettings settings)
        {
            // This is a linear scan. Instances are never removed from the list, so the pool grows
            // to the largest number in use at once.
            AnimatedText suitableText = _spawnedTexts.FirstOrDefault(t => t.Free == true);

            if (suitableText == null)
            { return SpawnNewText(settings); }
            else
            {
                suitableText.ApplySettings(settings);
                suitableText.StartUse();
                return suitableText;
            }
        }

        private AnimatedText SpawnNewText(AnimatedTextSettings settings)
        {
            // New labels are parented to whichever Canvas FindObjectOfType returns. With no Canvas
            // in the scene, the transform access here fails.
            AnimatedText result = Object.Instantiate(_defaultPrefab, Object.FindObjectOfType<Canvas>().transform);

            result.ApplySettings(settings);
            result.StartUse();

            _spawnedTexts.Add(result);

            return result;
        }
    }
}
