/*
 * Persists the list of puzzle saves under one key, replacing or appending an entry by Id and
 * writing it out right after every change.
 */
using System.Collections.Generic;
using Peltalix.Nonogram.CodeBase.SavesGeneral;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Save
{
    public class NonogramSaveModel : SaveModel<List<NonogramSaveData>>
    {
        protected override string SaveKey => "NonogramSaveModel";

        protected override void SetDefault()
        {
            // Data starts null, so the first Save creates the list.
            Data = null;
        }

        public void Save(NonogramSaveData nonogramSaveData)
        {
            int index = -1;
            if (Data == null)
            {
                Data = new List<NonogramSaveData>();
            }
            else
            {
                // FindIndex returns the first match, so only that entry with the Id is replaced.
                index = Data.FindIndex(s => s.Id == nonogramSaveData.Id);
            }

            if (index == -1)
            {
                Data.Add(nonogramSaveData);
            }
            else
            {
                Data[index] = nonogramSaveData;
            }

            ForceSave();
        }

        public void DeleteLevel(NonogramSaveData nonogramSaveData)
        {
            // With no list there is nothing stored and no write happens; an unknown Id still
            // triggers a write.
            if (Data == null) return;
            
            int index = Data.FindIndex(s => s.Id == nonogramSaveData.Id);
            if (index != -1)
                Data.RemoveAt(index);
            
            ForceSave();
        }
    }
}
