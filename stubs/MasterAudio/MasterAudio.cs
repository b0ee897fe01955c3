// Stand-in for the MasterAudio sound plug-in (DarkTonic.MasterAudio.MasterAudio). Sound is a device
// here: it logs what would play.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        public static float PlaylistMasterVolume = 1f;
        public static float MasterVolumeLevel = 1f;

        public static bool PlaySoundAndForget(string sType)
        {
            Debug.Log("[sound] " + sType);
            return true;
        }

        public static void ChangePlaylistByName(string playlistName)
        {
            Debug.Log("[playlist] " + playlistName);
        }
    }
}
