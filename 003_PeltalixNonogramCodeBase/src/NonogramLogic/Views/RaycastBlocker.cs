/*
 * Declares a Unity component with no fields or methods of its own.
 */
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views
{
    public class RaycastBlocker : MonoBehaviour
    {
    }
}
