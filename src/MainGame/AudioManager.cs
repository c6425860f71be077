/*
 * Plays sound effects and looping audio by config id, keeping clips in a name-keyed cache that
 * asynchronous loads fill. Calls must go in the order InitConfig, then InitObj, then the preloads:
 * play and stop look the id up in the config map, and the sources exist only after InitObj.
 * One-shot effects rotate through a fixed array of sources. Each looping clip borrows a source
 * from a stack and holds it in a map until it is stopped. A mute flag, separate from the music
 * setting checked before each play, silences new one-shots and zeroes the volume of held loops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MainGame
{
    class AudioManager
    {
        private GameObject _audioObj;
        /// <summary>
        /// Round-robin sources for one-shot effects. With two sources the index runs 0, 1, 0, 1,
        /// and PlayOneShot lets several clips overlap on the same source.
        /// </summary>
        private AudioSource[] _oneShotSources;
        private int _currentOneShotIndex;
        private const int MAX_ONESHOT_NUM = 2;
        /// <summary>
        /// Free looping sources, so at most MAX_CONTINUE_NUM distinct loops can play at once.
        /// </summary>
        private Stack<AudioSource> _continueSources;
        private Dictionary<string, AudioSource> _cacheContinueMap;
        private const int MAX_CONTINUE_NUM = 2;
        private Dictionary<int, AutoGen.AudioStencil> _configMap;
        /// <summary>
        /// Loaded clips keyed by the config name, which is also the key into _cacheContinueMap.
        /// </summary>
        private Dictionary<string, AudioClip> _audioMap;

        private const string AUDIO_PATH = "Assets/data/sound/{0}";
        private bool _forceMute = false;
        public AudioManager()
        {
            _configMap = new Dictionary<int, AutoGen.AudioStencil>();
            _audioMap = new Dictionary<string, AudioClip>();
        }

        /// <summary>
        /// Later entries with the same id overwrite earlier ones. Ids not in the config are ignored
        /// silently by every public play, stop and preload call.
        /// </summary>
        public void InitConfig(AutoGen.AudioStencilConfig config)
        {
            var data_list = config.GetDataList();
            foreach (var data in data_list)
            {
                _configMap[data.id] = data;
            }
        }

        public void InitObj()
        {
            // Guards against a second call, so the sources are created once. DontDestroyOnLoad
            // keeps the object, and the sources on it, alive across scene loads.
            if(_audioObj == null)
            {
                _audioObj = new GameObject();
                Object.DontDestroyOnLoad(_audioObj);
                _audioObj.name = "AudioManager";

                _oneShotSources = new AudioSource[MAX_ONESHOT_NUM];
                _currentOneShotIndex = 0;
                for (int i = 0; i < MAX_ONESHOT_NUM; ++i)
                {
                    _oneShotSources[i] = _audioObj.AddComponent<AudioSource>();
                    _oneShotSources[i].playOnAwake = false;
                    _oneShotSources[i].loop = false;
                }

                _continueSources = new Stack<AudioSource>();
                _cacheContinueMap = new Dictionary<string, AudioSource>();
                for (int i = 0; i < MAX_CONTINUE_NUM; ++i)
                {
                    AudioSource source = _audioObj.AddComponent<AudioSource>();
                    source.playOnAwake = false;
                    source.loop = false;
                    _continueSources.Push(source);
                }
            }
        }

        public void PreloadAudios(params int[] audios)
        {
            foreach(int audioID in audios)
            {
                PreLoadAudio(audioID);
            }
        }

        public void PreLoadAudio(int audioID)
        {
            AutoGen.AudioStencil aConfig = null;
            if (_configMap.TryGetValue(audioID, out aConfig))
            {
                _PreLoadAudio(aConfig.name);
            }
        }

        private void _PreLoadAudio(string audioName)
        {
            if (_audioMap.ContainsKey(audioName))
            {
                return;
            }

            string path = string.Format(AUDIO_PATH, audioName);
            // The clip is stored only when the load reports success. A failed load leaves the name
            // absent, so the next play of it starts another load.
            AlnoLor.Res.LTABLoader.instance.LoadDataAsync(path, (result, obj) => {
                if(result)
                {
                    _audioMap[audioName] = obj as AudioClip;
                }
            });
        }

        /// <summary>
        /// Returns false when the clip is not cached yet or no looping source is free. An uncached
        /// name also starts its load, so the first play of an id that was not preloaded is dropped
        /// and a later call can succeed.
        /// </summary>
        private bool _PlayAudio(string audioName, bool isOneShot)
        {
            AudioClip clip = null;
            if (_audioMap.TryGetValue(audioName, out clip))
            {
                if(isOneShot)
                {
                    // Muted one-shots report success without playing, so callers do not log them
                    // as unloaded.
                    if(_forceMute)
                    {
                        return true;
                    }
                    _oneShotSources[_currentOneShotIndex].PlayOneShot(clip);
                    _currentOneShotIndex++;
                    if(_currentOneShotIndex>= MAX_ONESHOT_NUM)
                    {
                        _currentOneShotIndex = 0;
                    }
                }else
                {
                    AudioSource audioSource = null;
                    // A loop already holding a source is restarted on it rather than taking a
                    // second source.
                    if(_cacheContinueMap.TryGetValue(audioName, out audioSource))
                    {
                        audioSource.Play();
                    }else 
                    {
                        // With both looping sources in use, a third distinct loop is refused and
                        // logged, and the public caller then logs its own error too.
                        if(_continueSources.Count== 0)
                        {
                            Debug.LogError("持续播放音乐数量已达到上限,播放取消");
                            return false;
                        }
                        _cacheContinueMap[audioName] = _continueSources.Pop();
                        _cacheContinueMap[audioName].clip = clip;
                        _cacheContinueMap[audioName].loop = true;
                        // A loop started while muted still plays at volume zero, so RestoreAudio
                        // makes it heard without restarting it; otherwise the reused source is at full.
                        _cacheContinueMap[audioName].volume = _forceMute ? 0.0f : 1.0f;
                        _cacheContinueMap[audioName].Play();
                    }
                }
                return true;
            }
            else
            {
                _PreLoadAudio(audioName);
                return false;
            }
        }

        /// <summary>
        /// Stopping pushes the source back for the next loop. A name that is not playing is a
        /// no-op.
        /// </summary>
        private void _StopAudio(string audioName)
        {
            AudioSource audioSource = null;
            if (_cacheContinueMap.TryGetValue(audioName, out audioSource))
            {
                audioSource.Stop();
                _cacheContinueMap.Remove(audioName);
                _continueSources.Push(audioSource);
            }
        }

        public void StopAudio(int audioID)
        {
            AutoGen.AudioStencil aConfig = null;
            if (_configMap.TryGetValue(audioID, out aConfig))
            {
                _StopAudio(aConfig.name);
            }
        }

        public void PlayAudio(int audioID)
        {
            // The music setting only gates new plays. Loops already running are not stopped here.
            if (!GameManager.instance.isMusicOn)
            {
                return;
            }
            AutoGen.AudioStencil aConfig = null;
            if (_configMap.TryGetValue(audioID, out aConfig))
            {
                if (!_PlayAudio(aConfig.name, false))
                {
                    Debug.LogErrorFormat("音效ID:{0}未播放,请提前加载", audioID);
                }
            }
        }

        public void PlayOneShot(int audioID)
        {
            if (!GameManager.instance.isMusicOn)
            {
                return;
            }
            AutoGen.AudioStencil aConfig = null;
            if (_configMap.TryGetValue(audioID, out aConfig))
            {
                if (!_PlayAudio(aConfig.name, true))
                {
                    Debug.LogErrorFormat("音效ID:{0}未播放,请提前加载", audioID);
                }
            }
        }

        /// <summary>
        /// Only held loops need their volume changed, because one-shots check _forceMute at play
        /// time.
        /// </summary>
        public void MuteAudio()
        {
            _forceMute = true;
            foreach(var source in _cacheContinueMap.Values)
            {
                source.volume = 0.0f;
            }
        }

        public void RestoreAudio()
        {
            _forceMute = false;
            foreach (var source in _cacheContinueMap.Values)
            {
                source.volume = 1.0f;
            }
        }
    }
}
