/*
 * Shared menu and board colors. Each property builds a new Color32 on every read, and
 * DefaultFullCellColor converts from a float Color.
 */
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Data
{
    public class Constants
    {
        public static Color32 TransparentColor => new(28, 50, 66, 255);
        public static Color32 MenuTransparentColor => new(89, 116, 111, 255);
        public static Color32 SeparatorColor => new(201, 185, 149, 255);
        public static Color32 DefaultFullCellColor => new Color(197/255f,180/255f,144/255f);
    }
}
