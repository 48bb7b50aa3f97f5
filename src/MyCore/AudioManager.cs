/*
 * Plays sound effects by enum through a single AudioSource added in Awake, so each Play replaces
 * the clip that was already on it. Awake reads a JSON list of clip settings into a dictionary
 * keyed by E_Audio. It also maps mixer groups whose names parse as E_Mixer values. Play looks up
 * both dictionaries before it starts the sound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;


namespace MyCore
{
    /// <summary>
    /// 用于提供游戏音效支持的管理器
    /// 不保留ID，通过枚举进行音频的查找
    /// </summary>
    public class AudioManager : UnitySingleton<AudioManager>
    {
        //待播放数据
        AudioSource m_music;
        AudioMixer m_mainMixer;
        class AudioData
        {
            public E_Audio type;

            public AudioClip audioClip;
            public E_Mixer mixer;

            public float volume;
            public bool  loop;

            public AudioData(string path)
            {
                audioClip = CoreTool.Load<AudioClip>(path);
            }
        }

        Dictionary<E_Audio, AudioData> m_DicAudioData;

        Dictionary<E_Mixer, AudioMixerGroup> m_DicMixerGroup;
        void Awake()
        {
            m_music = this.gameObject.AddComponent<AudioSource>();

            var data = CoreTool.JsonDeserializeFromResources<List<AudioData>>(GameDefine.Model.AudioData);
            // ToDictionary throws if two entries in the list share the same type.
            m_DicAudioData = data.ToDictionary(x => x.type, x => x);

            m_DicMixerGroup = new Dictionary<E_Mixer, AudioMixerGroup>();
            foreach (var mixer in CoreTool.LoadAll<AudioMixer>("Audio")) {
                var groups = mixer.FindMatchingGroups(null);
                // Starts at 1, so the first group of each mixer is skipped. Names that are not
                // E_Mixer values make Enum.Parse throw, and the empty catch skips them. A later
                // group with the same name replaces an earlier one.
                for (int i = 1; i < groups.Length; i++) {
                    try {
                        var e = (E_Mixer)System.Enum.Parse(typeof(E_Mixer), groups[i].name);
                        m_DicMixerGroup[e] = groups[i];
                    } catch { }
                }
            }
        }

        public void Play(E_Audio audio)
        {            
            // An enum value that is not in the data plays nothing.
            m_DicAudioData.TryGetValue(audio, out AudioData data);          
            if (data != null)
            {
                m_music.clip = data.audioClip;
                m_music.loop = data.loop;
                m_music.volume = data.volume;

                m_DicMixerGroup.TryGetValue(data.mixer,out AudioMixerGroup amg);
                // If no group is mapped for the mixer, the output group set by an earlier Play
                // stays in place.
                if (amg != null)
                {
                    m_music.outputAudioMixerGroup = amg;
                }

                m_music.Play();

            }
        }

        public void WorldPlay(Transform obj, E_Audio audio)
        {

        }
    }
}
