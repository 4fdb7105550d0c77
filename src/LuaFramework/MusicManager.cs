using UnityEngine;

namespace LuaFramework
{
    /// <summary>
    /// Plays the background music on its own looping source and the sounds once, each only while it
    /// is switched on (the saved settings at the start). Clips are loaded by name from
    /// Resources/Sound; a missing one is logged and nothing plays.
    /// </summary>
    public class MusicManager : Base
    {
        private bool bMusicOn = true;
        private bool bSoundOn = true;
        private AudioSource backSource;

        void Awake()
        {
            bMusicOn = Util.GetInt(SettingType.set_music.ToString(), 1) == 1;
            bSoundOn = Util.GetInt(SettingType.set_sound.ToString(), 1) == 1;
            backSource = gameObject.AddComponent<AudioSource>();
            backSource.loop = true;
        }

        private AudioClip LoadClip(string strName)
        {
            AudioClip clip = Resources.Load("Sound/" + strName, typeof(AudioClip)) as AudioClip;
            if (clip == null)
                Util.Log("no sound " + strName, true);
            return clip;
        }

        /// <summary>
        /// Plays a sound once at pos under parent (the manager when none), 2D or in 3D.
        /// </summary>
        public void Playsound(string strName, Vector3 pos = default(Vector3), bool b2D = true, Transform parent = null)
        {
            AudioClip clip = bSoundOn ? LoadClip(strName) : null;
            if (clip == null)
                return;
            GameObject go = new GameObject(strName);
            go.transform.SetParent(parent != null ? parent : transform, false);
            go.transform.localPosition = pos;
            AudioSource source = go.AddComponent<AudioSource>();
            source.spatialBlend = b2D ? 0f : 1f;
            source.clip = clip;
            source.Play();
            Destroy(go, clip.length);
        }

        /// <summary>
        /// Loops strName as the background music in place of the last one.
        /// </summary>
        public void PlayBacksound(string strName)
        {
            backSource.Stop();
            backSource.clip = LoadClip(strName);
            EnableMusic(bMusicOn);
        }

        /// <summary>
        /// Switching the music on starts the last background music again; off stops it.
        /// </summary>
        public void EnableMusic(bool bValue)
        {
            bMusicOn = bValue;
            if (!bValue)
                backSource.Stop();
            else if (!backSource.isPlaying)
                backSource.Play();
        }

        public void EnableSound(bool bValue)
        {
            bSoundOn = bValue;
        }
    }
}
