/*
 * Plays background music for named placements. MusicController maps placement strings to
 * MusicSetting entries, each owning an AudioSource and a list of sound IDs. Switching placements
 * fades the old one out over 2 seconds and the new one in over 0.5 seconds, with fades run as
 * static coroutines keyed by the setting. After the profile loads, a boolean setting switches
 * every source's GameObject on or off. MusicControllerBase switches between "fast" and "slow"
 * placements while a speed-boost time bonus lasts, and MusicControllerSetPage picks the placement
 * from the page in each SetPage message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CyreLor
{
    [System.Serializable]
    public class MusicSetting
    {
        [SerializeField]
        string placement = null;
        [SerializeField]
        [SoundMixerSelector(SoundMixer.Music)]
        List<int> sounds = null;
        [SerializeField]
        AudioSource source = null;

        public AudioSource Source { get { return source; } }
        public string Placement { get { return placement; } }

        public virtual void Play(float time)
        {
            // Picks one random sound ID on each call, so replaying a placement can give a
            // different track.
            var soundId = sounds.RandomElement();
            var clip = StaticType.Sounds.Instance<ISounds>().GetClip(soundId);
            // On a missing clip the source is left untouched and no fade starts.
            if(clip == null)
            {
                Debug.LogErrorFormat("clip '{0}' was not found!", soundId);
                return;
            }

            source.clip = clip;
            source.Play();
            // Volume is zeroed after Play so the fade-in below starts from silence; with a time of
            // zero or less it jumps straight to full.
            source.volume = 0;
            if (time > 0)
            {
                StaticType.Coroutines.Instance<ICoroutines>().StartStaticCoroutine(this, Fade(time, 1));
            }
            else
            {
                source.volume = 1;
            }
        }

        IEnumerator Fade(float time, float volume)
        {
            // The direction is +1 when fading up and -1 when fading down, taken from the volume at
            // the start of the fade.
            float dir = Mathf.Sign(volume - source.volume);
            while (time > 0)
            {
                // The step divides the frame time by the time still left, not the total: fading
                // from 0 to 1 over 0.5 s with 0.1 s frames adds 0.2, then 0.25, then about 0.33.
                float step = Time.deltaTime / time;
                source.volume += dir * step;
                time -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            // Snaps to the exact target after the loop, and a fade that ends at zero also stops
            // the source.
            source.volume = volume;
            if (source.volume == 0)
            {
                source.Stop();
            }
        }

        public void Stop(float time)
        {
            // Stop always fades down from full volume, whatever the current level.
            source.volume = 1;
            if (time > 0)
            {
                StaticType.Coroutines.Instance<ICoroutines>().StartStaticCoroutine(this, Fade(time, 0));
            }
            else
            {
                source.volume = 0;
                source.Stop();
            }
        }
    }

    public class MusicController : StaticBehaviour, IMusic
    {
        [SerializeField]
        List<MusicSetting> settings = null;
        MusicSetting current = null;

        [SerializeField]
        string dataBoolId = "bools.settings.music";

        DataBool data;

        /// <summary>
        /// Built on first use from settings; a repeated placement keeps the last entry.
        /// </summary>
        Dictionary<string, MusicSetting> settingsDictionary = null;

        #region IStatic
        public override StaticType StaticType { get { return StaticType.Music; } }

        public override void Reaction(Message message, object[] parameters)
        {
            base.Reaction(message, parameters);
            if (message == Message.ProfileLoaded)
            {
                Init();
            }
        }
        #endregion

        protected Dictionary<string, MusicSetting> SettingsDictionary
        {
            get
            {
                if (settingsDictionary == null)
                {
                    settingsDictionary = new Dictionary<string, MusicSetting>();
                    foreach (var pair in settings)
                    {
                        settingsDictionary[pair.Placement] = pair;
                    }
                }
                return settingsDictionary;
            }
        }

        void Start()
        {
            StaticType.ProfileCommon.AddSubscriber(this);
            StaticType.UI.AddSubscriber(this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            StaticType.ProfileCommon.RemoveSubscriber(this);
            StaticType.UI.RemoveSubscriber(this);
        }

        protected virtual void Init()
        {
            data = ReferenceType.Bools.GetData<DataBool>(dataBoolId);
            if(data != null)
            {
                // Later changes to the setting re-run SetSounds; the direct call applies the
                // current value now.
                data.OnChangedItem += SetSounds;
                SetSounds();
            }
        }

        void SetSounds()
        {
            if(data != null)
            {
                foreach (var item in settings)
                {
                    // With playOnAwake set, a source whose GameObject is switched back on starts
                    // its clip again.
                    item.Source.playOnAwake = true;
                    item.Source.gameObject.SetActive(data.Value);
                }
            }
        }

        public virtual void Play(string placement)
        {
            MusicSetting setting = null;
            if(!SettingsDictionary.TryGetValue(placement, out setting))
            {
                Debug.LogErrorFormat(this, "placement '{0}' was not found", placement);
                return;
            }

            if(current != null)
            {
                // Requesting the placement already playing does nothing, so the track is not
                // restarted.
                if(current.Placement == placement)
                {
                    return;
                }
                // The old setting fades out over 2 s while the new one fades in over 0.5 s, so
                // both can be heard briefly.
                current.Stop(2);
            }

            current = setting;
            current.Play(0.5f);
        }
    }

    /// <summary>
    /// Adds the speed-boost bonus: "fast" music plays while time remains on it and "slow" music
    /// otherwise. Both placements must exist in settings, or Play only logs an error.
    /// </summary>
    public class MusicControllerBase : MusicController
    {
        DataTimeBonus dataTimeBonus;

        [SerializeField]
        string bonusId = "timeBonuses.speedboost";

        protected override void Init()
        {
            base.Init();
            dataTimeBonus = ReferenceType.TimeBonuses.GetData<DataTimeBonus>(bonusId);
            if(dataTimeBonus != null)
            {
                dataTimeBonus.OnChangedItem += Switch;
                Switch();
            }
        }

        void Switch()
        {
            // Any positive remaining amount on the bonus counts as active.
            if(dataTimeBonus.Left.current > 0)
            {
                Fast();
            }
            else
            {
                Play("slow");
            }
        }

        void Fast()
        {
            Play("fast");
            // Cancels any earlier stop timer for this controller before starting a new one, so
            // each bonus change restarts the countdown from the current remaining time.
            StaticType.Coroutines.Instance<ICoroutines>().StopStaticCoroutine(this);
            StaticType.Coroutines.Instance<ICoroutines>().StartStaticCoroutine(this, StopMusicCoroutine((float)dataTimeBonus.Left));
        }

        IEnumerator StopMusicCoroutine(float time)
        {
            yield return new WaitForSeconds(time);
            // After the first wait it keeps polling every 0.1 s, which covers time added to the
            // bonus in the meantime.
            while ((float)dataTimeBonus.Left > 0)
            {
                yield return new WaitForSeconds(0.1f);
            }
            Play("slow");
            dataTimeBonus.Send();
        }
    }

    [System.Serializable]
    public class PageMusicSettings
    {
        [SerializeField]
        Page page = Page.Base;
        [SerializeField]
        string music = "menu";


        public Page Page { get { return page; } }
        public string Music { get { return music; } }
    }

    /// <summary>
    /// Chooses music by UI page: each SetPage message looks up the page and plays its configured
    /// placement, and pages with no entry leave the music as it is.
    /// </summary>
    public class MusicControllerSetPage : MusicController
    {
        [SerializeField]
        PageMusicSettings[] settingsPages = null;

        Dictionary<Page, PageMusicSettings> dictionary = null;

        protected Dictionary<Page, PageMusicSettings> Dictionary
        {
            get
            {
                if (dictionary == null)
                {
                    dictionary = new Dictionary<Page, PageMusicSettings>();
                    foreach (var pair in settingsPages)
                    {
                        dictionary[pair.Page] = pair;
                    }
                }
                return dictionary;
            }
        }

        public override void Reaction(Message message, object[] parameters)
        {
            base.Reaction(message, parameters);
            if(message == Message.SetPage)
            {
                PageMusicSettings pageSettings = null;
                if(Dictionary.TryGetValue(parameters.Get<Page>(0), out pageSettings) && pageSettings != null)
                {
                    Play(pageSettings.Music);
                }
            }
        }
    }
}
