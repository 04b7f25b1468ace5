/*
 * Keeps player-made nonograms in the injected save model, writing to storage after each change and
 * then raising OnUpdateNonograms. The grid overload of Save rebuilds hints and passes through the
 * data overload, which replaces the entry with a matching Id or appends a new one. Duplicate also
 * goes through it, with a fresh Id.
 */
using Peltalix.DI;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peltalix.Nonogram.CodeBase.CreateNonogram
{
    public class CustomNonogramCreator : INonogramsList, INonogramCreator
    {
        [Inject] private CustomNonogramSaveModel _customNonogramSaveModel;
        [Inject] private NonogramRepository _nonogramRepository;

        public event Action OnUpdateNonograms;

        /// <summary>
        /// Builds a new list on every read, with repository puzzles first and custom ones after
        /// them.
        /// </summary>
        public IReadOnlyList<NonogramData> Nonograms => _nonogramRepository.Nonograms.Concat(CustomNonograms).ToList();

        public IReadOnlyList<NonogramData> CustomNonograms => _customNonogramSaveModel.Data;

        public void Save(NonogramData nonogramData)
        {
            // Matching is by Id, so an edited instance overwrites the stored entry in place and
            // keeps its position.
            var existing = _customNonogramSaveModel.Data.FirstOrDefault(n => n.Id == nonogramData.Id);
            if (existing != null)
            {
                var index = _customNonogramSaveModel.Data.IndexOf(existing);
                _customNonogramSaveModel.Data[index] = nonogramData;
            }
            else
            {
                _customNonogramSaveModel.Data.Add(nonogramData);
            }

            _customNonogramSaveModel.ForceSave();
            OnUpdateNonograms?.Invoke();
        }

        public void Save(NonogramData reference, int[,] grid)
        {
            var listHintsX = NonogramCreator.GenerateHints(grid, reference.Palette, true);
            var listHintsY = NonogramCreator.GenerateHints(grid, reference.Palette, false);

            // Copying Id from the reference makes the outer Save replace the stored entry instead
            // of adding one.
            var updated = new NonogramData(grid, listHintsX, listHintsY, reference.Palette)
            {
                Name = reference.Name,
                Id = reference.Id
            };
            Save(updated);
        }

        public void Duplicate(NonogramData reference)
        {
            // A new GUID never matches a stored Id, so the copy is appended; "Cat" becomes "Cat
            // (Copy)".
            var copy = new NonogramData(reference) { Name = reference.Name + " (Copy)", Id = Guid.NewGuid().ToString() };
            Save(copy);
        }

        public void Delete(NonogramData reference)
        {
            // Unlike Save, removal matches by list equality rather than Id; even when nothing is
            // removed, the list is still saved and the event raised.
            _customNonogramSaveModel.Data.Remove(reference);
            _customNonogramSaveModel.ForceSave();
            OnUpdateNonograms?.Invoke();
        }
    }
}
