/*
 * Base for components that switch between two states through SetState.
 */
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.UI.Switch
{
    public abstract class SwitchableObject : MonoBehaviour
    {
		public abstract void SetState(bool state);
		
    }
}
