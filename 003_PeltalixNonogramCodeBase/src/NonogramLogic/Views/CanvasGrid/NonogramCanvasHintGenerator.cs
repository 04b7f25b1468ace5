/*
 * Lays out the clue numbers for a set of lines as a padded grid. Each line gets as many slots as
 * the longest line; the slots hold hint objects, and any extra slots hold empty placeholders.
 * Initialize stores the lines and the hint type, clears the old children and builds the grid,
 * which it also keeps in Hints.
 */
using System.Collections.Generic;
using System.Linq;
using Peltalix.DI;
using Peltalix.Nonogram.CodeBase.Count;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.CanvasGrid
{
    public class NonogramCanvasHintGenerator: MonoBehaviour
    {
        [Inject] private ICount _count;
        [SerializeField] private HintCanvas _hintPrefab;
        [SerializeField] private GameObject _emptyHintPrefab;
        [SerializeField] private Transform _hintParent;
        [SerializeField] private GridLayoutGroup _gridLayoutGroup;

        private List<SerializableLineDataArray> _hints;
        private HintType _hintType;

        public HintCanvas[,] Hints { get; private set; }

        public HintCanvas[,] Initialize(List<SerializableLineDataArray> hints, HintType type)
        {
            _hints = hints;
            _hintType = type;
            Clear();
            return GenerateHintsGrid();
        }

        private HintCanvas[,] GenerateHintsGrid()
        {
            // Max throws on an empty list, so at least one line is required; the lines [3, 1] and
            // [2] give two slots each.
            int maxHints = _hints.Max<SerializableLineDataArray>(l => l.Length);
            _gridLayoutGroup.constraintCount = maxHints;
            Hints = new HintCanvas[_hints.Count, maxHints];

            for (int i = 0; i < _hints.Count; i++)
            {
                var line = _hints[i].ToArray();
                for (int j = 0; j < maxHints; j++)
                {
                    if (j >= line.Length)
                    {
                        // Placeholder slots keep the layout aligned but leave null in Hints.
                        Instantiate(_emptyHintPrefab, _hintParent).name = $"EmptyHint[{i},{j}]";
                        continue;
                    }
                    var hint = Instantiate(_hintPrefab, _hintParent);
                    hint.name = $"Hint[{i},{j}]";
                    // Slots read each line from its end: for [3, 1], slot 0 gets 1 and slot 1 gets
                    // 3; for [2], slot 0 gets 2 and slot 1 becomes a placeholder.
                    hint.Initialize(line[^(j + 1)], _hintType, _count);
                    Hints[i,j] = hint;
                }
            }

            return Hints;
        }

        public void Clear()
        {
            foreach (Transform childTransform in _hintParent)
            {
                Destroy(childTransform.gameObject);
            }
        }

        public void Disable()
        {
            _gridLayoutGroup.enabled = false;
        }
    }
}
