using UnityEngine;
using UnityEngine.Audio;

// Scales the volume of an audio source to the saved music or sound effect volume.
public class VolumeHandler : MonoBehaviour
{
    /// <summary>
    /// Saved volumes are 0 to 100, so 75 gives 0.75. Any type except "Music" or "SFX" leaves the
    /// volume unchanged.
    /// </summary>
    public static void ScaleVolume(AudioSource sourceToScale, string type = "Music")
    {
        if (type == "Music")
        {
            sourceToScale.volume = Saver.GetMusicVolume() / 100.0f;
        }
        else if (type == "SFX")
        {
            sourceToScale.volume = Saver.GetSfxVolume() / 100.0f;
        }
    }
}
