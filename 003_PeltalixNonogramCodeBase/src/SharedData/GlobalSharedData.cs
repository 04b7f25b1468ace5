/*
 * Holds the nonogram being played, the one being created and a draft as static state that outlives
 * scene loads. Clear resets all three.
 */
using Peltalix.Nonogram.CodeBase.CreateNonogram.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.SharedData
{
    public static class GlobalSharedData
    {
        public static NonogramData SelectedNonogram { get; set; }
        public static NonogramData CreatingNonogram { get; set; }
        public static CustomNonogramDraftData? DraftData { get; set; }
        
        /// <summary>
        /// SubsystemRegistration runs Clear at the start of each play session, so values do not
        /// carry over when the editor keeps static fields between runs.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Init()
        {
            Clear();
        }
        
        public static void Clear()
        {
	        SelectedNonogram = null;
            CreatingNonogram = null;
            DraftData = null;
        }
    }
}
