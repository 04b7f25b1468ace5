/*
 * ScriptableObject asset that holds the serialized nonogram list; the create-menu attribute lets
 * the editor make one, and Nonograms returns the live list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Data
{
	[CreateAssetMenu(fileName = "NonogramRepository", menuName = "Nonogram/Nonogram Repository")]
	public class NonogramRepository : ScriptableObject
	{
		[SerializeField]
		private List<NonogramData> _nonograms = new ();
		public List<NonogramData> Nonograms => _nonograms;
	}
}
