/*
 * Holds one line's list of ColorData. Unity serializes it through the private field and Newtonsoft
 * JSON through LineDataList; the array constructor and ToArray copy the list but not its entries,
 * and Length counts the entries.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Data
{
	[Serializable]
	public class SerializableLineDataArray
	{
		[SerializeField, JsonIgnore] 
		private List<ColorData> _lineDataList = new();

		[JsonProperty]
		public List<ColorData> LineDataList
		{
			get => _lineDataList;
			set => _lineDataList = value;
		}

		public SerializableLineDataArray(ColorData[] array)
		{
			_lineDataList = new List<ColorData>(array);
		}

		public SerializableLineDataArray() { }

		[JsonIgnore]
		public int Length => _lineDataList.Count;

		public ColorData[] ToArray() => _lineDataList.ToArray();
	}
}
