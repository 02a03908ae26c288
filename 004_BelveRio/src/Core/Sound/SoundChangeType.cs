using System.Linq;
using System.Xml.Serialization;

namespace BelveRio.Core.Sound
{
    /// <summary>
    /// Values are numbered by position; reordering changes what stored numbers mean.
    /// </summary>
    public enum SoundChangeType
    {

        /// <summary>
        /// Add a looping sound. Does not change volume unless AssociatedVolume is set.
        /// </summary>
        AddActiveLoop,

        /// <summary>
        /// Remove a loop by resource name.
        /// </summary>
        RemoveActiveLoop,

       
        /// <summary>
        /// Increases (or decreases from 0f) to a volume. Transition is from the
        /// current volume.
        /// </summary>
        FadeIn,
        /// <summary>
        /// Counterpart of FadeIn, moving from the current volume toward a lower one.
        /// </summary>
        FadeOut,

        /// <summary>
        /// Sets a new volume (no fade)
        /// </summary>
        ChangeVolume,

        /// <summary>
        /// Given no description here.
        /// </summary>
        ChangeTimeKeeper,

        PlayerWalkSoundChange,

    }

}
