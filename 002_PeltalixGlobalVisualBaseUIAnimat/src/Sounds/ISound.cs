/*
 * Plays a sound picked by SoundType; Sounds implements it with clips.
 */
namespace Peltalix.GlobalVisual.Sounds
{
    public interface ISound
    {
        void Play(SoundType type);
    }
}
