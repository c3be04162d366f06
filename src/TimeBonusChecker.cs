/*
 * Shows a particle effect while a time bonus has time left, and reports when the time runs out.
 * Start looks up the bonus data once, subscribes UpdateInfo to its change event, spawns the effect
 * under effectTransform and runs UpdateInfo once. UpdateInfo plays the effect and restarts a
 * one-second polling coroutine, or stops the effect when no time is left. When the coroutine sees
 * Left reach zero it calls Send on the data, and OnDestroy removes the subscription.
 */
namespace CyreLor
{
    using ATTRIBUTES;
    using System.Collections;
    using System.Collections.Generic;
    using TMPro;
    using UI;
    using UnityEngine;
    using UnityEngine.UI;

    public class TimeBonusChecker : MonoBehaviour
    {
      #region Variables  

        [EffectSelector] [SerializeField] private int effectId = 14;
        [SerializeField] private string timeBonusId = "timeBonuses.earningsboost";
        
        [SerializeField] private Transform effectTransform;
        
        private ParticleSystem effect;
        private DataTimeBonus dataTimeBonus;
        private Coroutine timerCoroutine;

      #endregion

        void Start()
        {
            dataTimeBonus = ExtensionsBase.GetData<DataTimeBonus>(ReferenceType.TimeBonuses, timeBonusId);
            
            if(dataTimeBonus != null)
            {
                dataTimeBonus.OnChangedItem += this.UpdateInfo;

                // The effect is spawned once. A negative effectId or a missing anchor leaves
                // effect null, so UpdateInfo returns early and no timer ever starts.
                if(effect == null && effectTransform != null && effectId >= 0)
                {
                    var item = ExtensionsBase.Instance<IEffects>(StaticType.Effects).Play(effectId, effectTransform.position, Quaternion.identity);
                    if(item != null)
                    {
                        item.SetParent(effectTransform);
                        effect = item.GetComponent<ParticleSystem>();
                    }
                }

                this.UpdateInfo();
            }
        }

        IEnumerator Timer()
        {
            while(dataTimeBonus.Left > 0)
                yield return new WaitForSeconds(1);

            dataTimeBonus.Send();
        }

        void OnDestroy()
        {
            if(dataTimeBonus != null)
                dataTimeBonus.OnChangedItem -= this.UpdateInfo;
        }
        
        private void UpdateInfo()
        {
            if(effect == null)
                return;
                
            if(dataTimeBonus.Left > 0)
            {
                effect.Play();

                // Stopping the previous coroutine keeps a single timer per component, since each
                // change event would otherwise start another one.
                if(timerCoroutine != null)
                    this.StopCoroutine(timerCoroutine);

                timerCoroutine = this.StartCoroutine(Timer());
            }
            else
            {
                effect.Stop();
            }
        }
    }
}
