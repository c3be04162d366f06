/*
 * A ToggleContainer for one weapon slot whose saved selection depends on the chosen hero. On
 * HeroChase, and only when its message is WeaponChase, it waits until the end of the frame. It
 * then rebuilds the save parameter from the hero id, the slot and the current index, and reloads.
 * Selection events carry the slot after the index.
 */
using CyreLor;
using System.Collections;
using UnityEngine;
namespace CyreLor.UI
{
    public class WeaponToggleContainer : ToggleContainer
    {
        [SerializeField] private WeaponSlot slot;

        public override void Reaction(Message type, object[] parameters)
        {
            switch (type)
            {
                case Message.HeroChase:
                    if (message == Message.WeaponChase)
                    {
                        StartCoroutine(WaitOneFrameAndSetHero(parameters.Get<int>(0)));
                    }
                    break;
            }
        }

        private IEnumerator WaitOneFrameAndSetHero (int heroId)
        {
            yield return new WaitForEndOfFrame();
            parameter = new SaveInt(SaveKey.Unit, heroId);
            parameter.SetDepth(new SaveInt(saveKey, (int)slot));
            parameter.SetDepth(new SaveInt(saveKey, current));
            Load ();
        }

        
        protected override void SelectToggle(int index)
        {
            Event(message, index, slot);
        }
    }
}
