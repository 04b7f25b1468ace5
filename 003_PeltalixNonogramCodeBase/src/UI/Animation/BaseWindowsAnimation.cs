/*
 * Window animation contract: Show plays the entrance, and Hide plays the exit and then invokes
 * onComplete.
 */
using System;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.UI.Animation
{
	public abstract class BaseWindowsAnimation : MonoBehaviour
	{
		public abstract void Show();
		public abstract void Hide(Action onComplete);
	
	}
}
