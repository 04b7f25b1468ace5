/*
 * Serializable record of a color index, its color and a length; the empty constructor lets
 * serializers create instances.
 */
using System;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Data
{
	[Serializable]
	public class ColorData
	{
		public int ColorIndex;
		public Color Color;
		public int Length;

		public ColorData(int colorIndex, Color color, int length)
		{
			ColorIndex = colorIndex;
			Color = color;
			Length = length;
		}
		
		public ColorData() { }
    }
}
