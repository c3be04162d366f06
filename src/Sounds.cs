using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The sound service (StaticType.Sounds). A sound id names its clip in Resources
    /// (pathToSounds + id); Play puts the clip on this object's AudioSource and starts it.
    /// </summary>
    public class Sounds : StaticBehaviour, ISounds
    {
        [SerializeField] private string pathToSounds = "Sounds/";
        [SerializeField] private AudioSource source;

        public override StaticType StaticType => StaticType.Sounds;

        protected override void Awake()
        {
            base.Awake();
            if (source == null) source = gameObject.GetOrAdd<AudioSource>();
        }

        public void Play(int soundId, params object[] parameters)
        {
            source.clip = GetClip(soundId);
            source.Play();
        }

        public AudioClip GetClip(int soundId)
        {
            return Resources.Load<AudioClip>(pathToSounds + soundId);
        }
    }
}
