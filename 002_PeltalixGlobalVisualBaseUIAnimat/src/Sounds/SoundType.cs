/*
 * Sound names; Sounds looks each one up in its serialized clip list.
 */
namespace Peltalix.GlobalVisual.Sounds
{
    public enum SoundType
    {
        Click1 = 0
    }
}
