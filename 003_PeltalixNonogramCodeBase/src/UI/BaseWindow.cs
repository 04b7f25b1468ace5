/*
 * Base for windows that activate on show and deactivate on hide, and that hand the visual
 * transition to an optional BaseWindowsAnimation on the same GameObject.
 */
using Peltalix.Nonogram.CodeBase.UI.Animation;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.UI
{
	public abstract class BaseWindow : MonoBehaviour
	{
		private  BaseWindowsAnimation _windowsAnimation;
		private bool _inited;
        
		public virtual void Show()
		{
			TryInitAnimation();
			gameObject.SetActive(true);
			
			if (_windowsAnimation != null)
			{
				_windowsAnimation.Show();
			}
		}
		
		public virtual  void Hide()
		{
			TryInitAnimation();
			
			if (_windowsAnimation != null)
			{
				_windowsAnimation.Hide(() =>
				{
					// Deactivation waits for the exit animation, so the window stays visible while
					// the animation plays.
					gameObject.SetActive(false);
				});
			}
			else
			{
				gameObject.SetActive(false);
			}
		}

		private void TryInitAnimation()
		{
			if (_inited)
				return;
			
			_windowsAnimation = GetComponent<BaseWindowsAnimation>();
			
			_inited = true;
		}
	}
}
