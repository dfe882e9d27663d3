/*
 * Loads audio clips by name from a Resources folder and plays them on numbered channels, with
 * separate channel lists for sound effects and music. Every static call goes through Instance,
 * which creates a persistent AudioManager object on first use. A name must be passed to Load
 * before PlaySound or PlayMusic can find it. playAudio looks the name up in audioList and plays
 * the clip at the same index in audioClip. Channels are AudioSource components added to the
 * manager's object on demand, so volume, stop, pause and resume act only on the channels created
 * so far.
 */
using UnityEngine;
using System.Collections.Generic;

public class MxAudioManager : MonoBehaviour
{
    static private MxAudioManager instance;

    /// <summary>
    /// Prefix joined to each name for Resources.Load, so Load("hit") reads "Jump_Sounds/hit".
    /// </summary>
    static public string AudioPath = "Jump_Sounds/";

    /// <summary>
    /// Stored volumes are given to newly created channels and restored by UnMuteSound and
    /// UnMuteMusic. Muting does not change them.
    /// </summary>
    static public float VolumeMusic = 1f;
    static public float VolumeSound = 1f;

    static public MxAudioManager Instance
    {
        get
        {
            if (!instance)
            {
                // Created lazily, so the first static call builds the manager. Awake then keeps
                // its object alive across scene loads.
                instance = new GameObject("AudioManager").AddComponent<MxAudioManager>();
            }

            return instance;
        }
    }

    /// <summary>
    /// audioList and audioClip are parallel: the name at index i belongs to the clip at index i, so
    /// entries are added to both together and both are cleared together.
    /// </summary>
    private List<string> audioList = new List<string>();
    private List<AudioClip> audioClip = new List<AudioClip>();
    /// <summary>
    /// The index in each list is the channel number. These lists never shrink, and Clear leaves
    /// them in place.
    /// </summary>
    private List<AudioSource> soundSource = new List<AudioSource>();
    private List<AudioSource> musicSource = new List<AudioSource>();

    public void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    public void OnApplicationQuit()
    {
        instance = null;
    }

    // ===================================================================================

    static public void Load(string name)
    {
        //Check whether the audio is already loaded or not.
        foreach (string audio in Instance.audioList)
        {
            // A name that is already loaded is skipped, so repeated Load calls add no duplicate
            // entries.
            if (audio == name)
            {
                return;
            }
        }

        AudioClip clip = Resources.Load<AudioClip>(AudioPath + name);

        // A missing clip is logged and not recorded, so later play calls with this name do
        // nothing.
        if (!clip)
        {
            Debug.LogError("AudioManager Error: Trying to Load audio that not exist." + name);
            return;
        }

        Instance.audioList.Add(name);
        Instance.audioClip.Add(clip);
    }

    static public void Load(string[] names)
    {
        for (int i = 0; i < names.Length; i++)
        {
            string name = names[i];

            Load(name);
        }
    }

    static public void Clear()
    {
        StopMusic();
        StopSound();

        // Clips are unloaded only after every channel is stopped. Their names are removed too, so
        // each one must be loaded again before it can play.
        foreach (AudioClip clip in Instance.audioClip)
        {
            Resources.UnloadAsset(clip);
        }

        Instance.audioList.Clear();
        Instance.audioClip.Clear();
    }

    static public void PlaySound(string name)
    {
        PlaySound(name, 0, false, false);
    }

    static public void PlaySound(string name, int channel)
    {
        PlaySound(name, channel, false, false);
    }

    static public void PlaySound(string name, int channel, bool isOverride)
    {
        PlaySound(name, channel, isOverride, false);
    }

    static public void PlaySound(string name, int channel, bool isOverride, bool isLoop)
    {
        Instance.playAudio(false, name, channel, isOverride, isLoop);
    }

    static public void PlayMusic(string name)
    {
        // Music defaults to override and loop, whereas PlaySound defaults to neither.
        PlayMusic(name, 0, true, true);
    }

    static public void PlayMusic(string name, int channel)
    {
        PlayMusic(name, channel, true, true);
    }

    static public void PlayMusic(string name, int channel, bool isOverride)
    {
        PlayMusic(name, channel, isOverride, true);
    }

    static public void PlayMusic(string name, int channel, bool isOverride, bool isLoop)
    {
        Instance.playAudio(true, name, channel, isOverride, isLoop);
    }

    private void playAudio(bool isMusic, string name, int channel, bool isOverride, bool isLoop)
    {
        // Linear search by name. An unknown name falls through without playing anything or
        // creating channels.
        for (int i = 0; i < Instance.audioList.Count; i++)
        {
            if (Instance.audioList[i] == name)
            {
                List<AudioSource> source;

                if (isMusic)
                {
                    source = Instance.musicSource;
                }
                else
                {
                    source = Instance.soundSource;
                }

                // An existing channel is stopped first only when isOverride is set.
                if (source.Count > channel)
                {
                    if (isOverride)
                    {
                        source[channel].Stop();
                    }
                }
                else
                {
                    // A missing channel is created by adding sources until its index exists. For
                    // example, channel 2 with no sources yet creates channels 0, 1 and 2, each at
                    // the stored volume.
                    while(source.Count <= channel)
                    {
                        AudioSource sou = Instance.gameObject.AddComponent<AudioSource>();
                        source.Add(sou);
                        if (isMusic)
                        {
                            sou.volume = VolumeMusic;
                        }
                        else
                        {
                            sou.volume = VolumeSound;
                        }
                    }
                }

                // Non-looping sound effects use PlayOneShot, which can layer clips on one channel
                // without changing the channel's assigned clip.
                if (!isMusic && !isLoop)
                {
                    source[channel].PlayOneShot(Instance.audioClip[i]);
                }
                else
                {
                    // If the same clip is still playing, it keeps going, so repeated PlayMusic
                    // calls do not restart it. With isOverride the channel was stopped above, so
                    // the clip starts again from the beginning.
                    if (source[channel].clip == Instance.audioClip[i])
                    {
                        if (source[channel].isPlaying)
                        {
                            return;
                        }

                        source[channel].loop = isLoop;
                        source[channel].Play();
                    }
                    else
                    {
                        // A different clip replaces the one assigned to the channel.
                        source[channel].clip = Instance.audioClip[i];
                        source[channel].loop = isLoop;
                        source[channel].Play();
                    }
                }
                return;
            }
        }
    }

    static public void StopSound()
    {
        foreach (AudioSource source in Instance.soundSource)
        {
            source.Stop();
        }
    }

    static public void StopSound(int channel)
    {
        // A channel number beyond the created sources is ignored.
        if (Instance.soundSource.Count > channel)
        {
            Instance.soundSource[channel].Stop();
        }
    }

    static public void SetSoundVolume(float volume)
    {
        VolumeSound = volume;
        Instance.setSoundVol(volume);
    }

    static public void MuteSound()
    {
        // Muting changes only the sources' volume. VolumeSound is kept so UnMuteSound can restore
        // it.
        Instance.setSoundVol(0);
    }

    static public void UnMuteSound()
    {
        Instance.setSoundVol(VolumeSound);
    }

    private void setSoundVol(float volume)
    {
        foreach (AudioSource source in soundSource)
        {
            source.volume = volume;
        }
    }

    static public void StopMusic()
    {
        foreach (AudioSource source in Instance.musicSource)
        {
            source.Stop();
        }
    }

    static public void StopMusic(int channel)
    {
        if (Instance.musicSource.Count > channel)
        {
            Instance.musicSource[channel].Stop();
        }
    }

    static public void SetMusicVolume(float volume)
    {
        VolumeMusic = volume;
        Instance.setMusicVol(volume);
    }

    static public void MuteMusic()
    {
        // Same as MuteSound, but for music: VolumeMusic is kept for UnMuteMusic.
        Instance.setMusicVol(0);
    }

    static public void UnMuteMusic()
    {
        Instance.setMusicVol(VolumeMusic);
    }

    private void setMusicVol(float volume)
    {
        foreach (AudioSource source in musicSource)
        {
            source.volume = volume;
        }
    }

    static public void PauseMusic()
    {
        foreach (AudioSource source in Instance.musicSource)
        {
            source.Pause();
        }
    }

    static public void PauseMusic(int channel)
    {
        if (Instance.musicSource.Count > channel)
        {
            Instance.musicSource[channel].Pause();
        }
    }

    static public void ResumeMusic()
    {
        foreach (AudioSource source in Instance.musicSource)
        {
            source.Play();
        }
    }

    static public void ResumeMusic(int channel)
    {
        if (Instance.musicSource.Count > channel)
        {
            Instance.musicSource[channel].Play();
        }
    }
}
