/*
 * Spawns a random bonus UI item under a root transform at random intervals. Start gets the
 * random-bonus references from the references container and starts a coroutine that loops for as
 * long as the component runs. Each pass waits a random period, then calls Spawn. Spawn picks one
 * bonus by weighted chance and creates the item with that bonus's data and the serialized way.
 */
namespace CyreLor
{
    using UnityEngine;
    using System.Collections;
    using CyreLor;
    using CyreLor.ATTRIBUTES;

    public class PanelRandomBonus : MonoBehaviour
    {
        #region Fields
        [SerializeField] private Way    way;
        [SerializeField] private RectTransform root;
        private ReferenceRandomBonuses  referenceRandomBonuses;
        #endregion

        #region Methods
        #region MonoBehaviour

        void Start()
        {
            this.referenceRandomBonuses = ExtensionsBase.Instance<IReferencesContainer>(StaticType.ReferencesContainer).GetRefs<ReferenceRandomBonuses>(ReferenceType.RandomBonuses);
            this.StartCoroutine(this.Timer());
        }
        #endregion

        #region ReferenceRandomBonuses

         private IEnumerator Timer()
         {
            while(true)
            {
                // A new wait length is drawn from the Period range on every pass, so the gaps
                // between spawns vary.
                yield return new WaitForSeconds(this.referenceRandomBonuses.Period.RandomValue());
                this.Spawn();
            }
         }

        #endregion
        private void Spawn()
        {
             ExtensionMethods.Create(UIItemType.ItemRandomBonus, this.root, new object[] { this.GetBonus().Data, this.way });
        }

        /// <summary>
        /// Uses a weighted roulette pick: add up all weights, draw a value in [0, sum], then
        /// subtract each weight in order until the value reaches zero or below. Example: weights 1
        /// and 3 give a sum of 4; a draw of 2.5 drops to 1.5, then to -1.5, so the second bonus is
        /// returned.
        /// </summary>
        private ReferenceRandomBonus GetBonus()
        {
            var sum = 0f;
            foreach(var reference in this.referenceRandomBonuses.Items)
            {
                var item = (ReferenceRandomBonus)reference;
                sum += item.Weight;
            }
            var value = Random.Range(0f, sum);
            foreach(var reference in this.referenceRandomBonuses.Items)
            {
                var item = (ReferenceRandomBonus)reference;
                value -= item.Weight;
                if(value <= 0)
                    return item;
            }
            return null;
        }
        #endregion
    }
}
