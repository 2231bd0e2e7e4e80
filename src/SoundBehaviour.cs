/*
 * Plays music and sound effects through two static AudioSources taken from the Background and
 * OneShot children of a persistent object. Awake must run before any static method is called. Clip
 * ids map to file names through the "sound" text list of id=name lines, which is read on first
 * use, and loaded clips are cached in one dictionary. Looping music plays on Background only when
 * IsOpenYinYue is set. One-shots, skill sounds and walking sounds play on OneShot only when
 * IsOpenYinXiao is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundBehaviour : MonoBehaviour
{
    /// <summary>
    /// Skill clip keys are offset by this value in the shared cache, so skill "7" is cached under
    /// 32 and loaded from sound/skill_music/7.
    /// </summary>
    private const int MAX_MusicState_Count = 25;
    public static AudioSource Background;
    public static AudioSource OneShot;

    private static Dictionary<int, string> path_Dics;

    public static Dictionary<int, string> Path_Dics
    {
        get
        {
            if (path_Dics == null)
            {
                path_Dics = new Dictionary<int, string>();
                List<string> txtList = ReadTxtUtils.getTxtList("sound");
                path_Dics = new Dictionary<int, string>();
                string[] strs = null;
                foreach (string str in txtList)
                {
                    // Lines without '=' are skipped; a duplicate id makes Dictionary.Add throw,
                    // and any text after a second '=' is dropped.
                    if (str.Contains("="))
                    {
                        strs = str.Split('=');
                        path_Dics.Add(Utils.str2Int(strs[0]), strs[1]);
                    }
                }
            }
            return path_Dics;
        }
    }

    private static Dictionary<int, AudioClip> audioClip_Dics = new Dictionary<int, AudioClip>();

    private static AudioClip getAudioClip(int key)
    {
        AudioClip result = null;

        if (audioClip_Dics.ContainsKey(key))
        {
            result = audioClip_Dics[key];
        }
        else
        {
            // On a miss the clip is loaded and cached, even when Resources.Load finds nothing; an
            // id missing from Path_Dics throws KeyNotFoundException.
            audioClip_Dics.Add(key, result = Resources.Load<AudioClip>("sound/" + Path_Dics[key]));
        }

        return result;
    }

    private static AudioClip getSkillAudioClip(int key)
    {
        AudioClip result = null;
        key += MAX_MusicState_Count;
        if (audioClip_Dics.ContainsKey(key))
        {
            result = audioClip_Dics[key];
        }
        else
        {
            audioClip_Dics.Add(key, result = Resources.Load<AudioClip>("sound/skill_music/" + (key - MAX_MusicState_Count)));
        }
        return result;
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        Background = transform.FindChild("Background").GetComponent<AudioSource>();
        OneShot = transform.FindChild("OneShot").GetComponent<AudioSource>();
    }

    private static float backgroundTime = 0;

    public static void PauseBackgroundMusic()
    {
        // Keeps the playback position so PlayBackgroundMusic can resume from it later.
        backgroundTime = Background.time;
        Background.clip = null;
    }

    public static void PlayWalkSound(float pitch)
    {
        if (!ApplicationData.IsOpenYinXiao) return;
        OneShot.loop = true;
        OneShot.volume = 1;
        OneShot.pitch = pitch;
        OneShot.clip = getAudioClip(22);

        // Background music is lowered while walking and set back to 1 in StopPlayWalkSound.
        Background.volume = 0.4f;
        OneShot.Play();
    }

    public static void StopPlayWalkSound()
    {
        if (!ApplicationData.IsOpenYinXiao) return;

        OneShot.pitch = 1;
        OneShot.Stop();
        OneShot.clip = null;
        Background.volume = 1;
    }

    public static void PlayBackgroundMusic(MusicState mState)
    {
        PlayMuisc(mState, false, backgroundTime, true);
    }

    public static void PlayFightMusic(MusicState mState)
    {
        // The position is saved only when the main UI background clip is the one being replaced.
        bool isBeiJingClip = Background.clip != null && Background.clip.name.Equals("主UI背景音效");
        PlayMuisc(mState, isBeiJingClip, 0, true);
    }

    public static void PauseFightBackgroundMusic()
    {
        Background.Stop();
        Background.clip = null;
    }
    public static void PlayOneShotMusic(MusicState mState)
    {
        PlayMuisc(mState, false, 0, false);
    }

    public static void PlaySkillMusic(string key)
    {
        if (!ApplicationData.IsOpenYinXiao) return;
        OneShot.PlayOneShot(getSkillAudioClip(Utils.str2Int(key)), 1);
    }

    public static void PlayMuisc(MusicState _musicState, bool IsNeedSave = false, float startTime = 0, bool Loop = false, float vol = 1)
    {
        int id = (int)_musicState;

        if (Loop)
        {
            if (!ApplicationData.IsOpenYinYue) return;
            // Saving must come before the clip is swapped, or the new clip's time would be stored.
            if (IsNeedSave) PauseBackgroundMusic();
            Background.loop = Loop;
            Background.clip = getAudioClip(id);
            Background.time = startTime;
            Background.volume = vol;
            Background.Play();
        }
        else
        {
            if (!ApplicationData.IsOpenYinXiao) return;
            OneShot.PlayOneShot(getAudioClip(id), vol);
        }
    }
}
