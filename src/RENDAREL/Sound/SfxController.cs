/*
 * Plays one-shot sound effects from a fixed pool of child AudioSources used in rotation, so sounds
 * can overlap and the oldest source is reused once the pool wraps. Start builds the pool, and the
 * effect volume is loaded from and saved to PlayerPrefs. All static members work through the
 * Singleton Instance.
 */
using UnityEngine;

namespace RENDAREL.Sound
{
    public class SfxController : Singleton<SfxController>
    {
        [SerializeField]
        private int maxnumberofsounds;

        private float _volumen;

        private AudioSource[] _sfxSources;
        private int _currentSource;

        void Start()
        {
            _currentSource = 0;

            // maxnumberofsounds sets the pool size; each source is fully 2D (spatialBlend 0), so
            // the position passed to Play does not change how it sounds.
            _sfxSources = new AudioSource[maxnumberofsounds];
            for(int i=0; i<maxnumberofsounds; i++){
                GameObject go;

                go = new GameObject();
                go.name = "AudioSource";

                go.transform.parent = gameObject.transform;

                _sfxSources[i] = go.AddComponent<AudioSource>();

                _sfxSources[i].playOnAwake = false;
                _sfxSources[i].loop = false;
                _sfxSources[i].spatialBlend = 0;
            }

            // Defaults to 1 when no saved value exists.
            _volumen = PlayerPrefs.GetFloat("SfxVolumen", 1);
        }

        public static void SetVolumen(float vol){
            SfxController.Instance._volumen = vol;
            PlayerPrefs.SetFloat("SfxVolumen", SfxController.Instance._volumen);
            PlayerPrefs.Save();
        }

        public static float GetVolumen(){
            return SfxController.Instance._volumen;
        }

        public static int Play(AudioClip audioClip, float pitch = 1f, Vector3 position = new Vector3()){
            // The index advances before use, so with four sources successive calls use 1, 2, 3, 0,
            // 1. The returned index is what Stop expects, and after the pool wraps it may point at
            // a later sound.
            SfxController.Instance._currentSource++;

            if(SfxController.Instance._currentSource >= SfxController.Instance.maxnumberofsounds){
                SfxController.Instance._currentSource = 0;
            }

            SfxController.Instance._sfxSources[SfxController.Instance._currentSource].volume = SfxController.Instance._volumen;
            SfxController.Instance._sfxSources[SfxController.Instance._currentSource].pitch = pitch;
            SfxController.Instance._sfxSources[SfxController.Instance._currentSource].transform.position = position;
            SfxController.Instance._sfxSources[SfxController.Instance._currentSource].clip = audioClip;

            SfxController.Instance._sfxSources[SfxController.Instance._currentSource].Play();

            return SfxController.Instance._currentSource;
        }

        public void Play(AudioClip audioClip)
        {
            Play(audioClip, 1f, Vector3.zero);
        }

        public static void Stop(int index){
            // Indices outside the pool are ignored.
            if(index >=0 && index < SfxController.Instance.maxnumberofsounds){
                SfxController.Instance._sfxSources[index].Stop();
            }
        }

        public static void StopAll(){
            for(int i=0; i<SfxController.Instance.maxnumberofsounds; i++){
                SfxController.Instance._sfxSources[i].Stop();
            }
        }
    }
}
