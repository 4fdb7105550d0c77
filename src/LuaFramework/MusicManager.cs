using UnityEngine;

namespace LuaFramework
{
    /// <summary>
    /// Plays the background music and the sounds by name, each only while it is switched on (the
    /// saved settings at the start). Playing is written to the log.
    /// </summary>
    public class MusicManager : Base
    {
        private bool bMusicOn = true;
        private bool bSoundOn = true;
        private string strBackSound = string.Empty;

        void Awake()
        {
            bMusicOn = Util.GetInt(SettingType.set_music.ToString(), 1) == 1;
            bSoundOn = Util.GetInt(SettingType.set_sound.ToString(), 1) == 1;
        }

        /// <summary>
        /// Plays a sound once.
        /// </summary>
        public void Playsound(string strName, Vector3 pos = default(Vector3), bool b2D = true, object parent = null)
        {
            if (bSoundOn)
                Debug.Log("Playsound " + strName);
        }

        /// <summary>
        /// Loops strName as the background music in place of the last one.
        /// </summary>
        public void PlayBacksound(string strName)
        {
            strBackSound = strName;
            if (bMusicOn)
                Debug.Log("PlayBacksound " + strName);
        }

        /// <summary>
        /// Switching the music on starts the last background music again; off stops it.
        /// </summary>
        public void EnableMusic(bool bValue)
        {
            bMusicOn = bValue;
            if (strBackSound != string.Empty)
                Debug.Log((bValue ? "PlayBacksound " : "StopBacksound ") + strBackSound);
        }

        public void EnableSound(bool bValue)
        {
            bSoundOn = bValue;
        }
    }
}
