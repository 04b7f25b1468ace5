/*
 * Holds one grid cell's state and color index, built from a raw grid value: -1 means Empty, 0
 * means None, and any other value, such as 3, means Fill with that value as the color index.
 */
using System;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Data
{
	[Serializable]
	public class CellData
	{
		public CellState State;
		public int ColorIndex;
		
		public CellData(CellState state, int colorIndex)
		{
			State = state;
			ColorIndex = colorIndex;
		}

		public static CellData GetColorCellData(int colorIndex) => new(CellState.Fill, colorIndex);
		public static CellData GetNoneCellData() => new(CellState.None, 0);
		public static CellData GetEmptyCellData() => new(CellState.Empty, -1);

		public static CellData GetDataByRawData(int rawData)
		{
			return rawData switch
			{
				-1 => GetEmptyCellData(),
				0 => GetNoneCellData(),
				_ => GetColorCellData(rawData),
			};
		}
	}
}
