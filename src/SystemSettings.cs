using UnityEngine;
using Newtonsoft.Json;
using DarkTonic.MasterAudio;

namespace SystemSettings
{
    /// <summary>
    /// The player's options, restored from PlayerPrefs when first used; MjSave.save keeps them.
    /// </summary>
    public class SettingData
    {
        private static SettingData _instance;
        public static SettingData instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = PlayerPrefs.HasKey("settings")
                        ? JsonConvert.DeserializeObject<SettingData>(PlayerPrefs.GetString("settings"))
                        : new SettingData();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Game speed, 1 to 3.
        /// </summary>
        public float sensitivity = 1f;
        public float musicVolume = 1f;
        public float sfxVolume = 1f;
        public string language = "zh-tw";

        public delegate void LanguageUpdate();
        [JsonIgnore]
        public LanguageUpdate onLanguageUpdate;
    }

    public static class SoundSettings
    {
        /// <summary>
        /// Hands the saved volumes to the sound player.
        /// </summary>
        public static void updateVolume()
        {
            MasterAudio.PlaylistMasterVolume = SettingData.instance.musicVolume;
            MasterAudio.MasterVolumeLevel = SettingData.instance.sfxVolume;
        }
    }
}

namespace GameSettings
{
}
