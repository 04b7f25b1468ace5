/*
 * Initializable contract that exposes SelectedNonogram and an OnLoadNonogram event carrying
 * NonogramData.
 */
using System;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api
{
    public interface INonogramService : INonogramInitialize
    {
        NonogramData SelectedNonogram { get; }
        
        event Action<NonogramData> OnLoadNonogram;
    }
}
