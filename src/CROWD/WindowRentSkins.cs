using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CyreLor.CROWD
{
    /// <summary>
    /// Offers three random unbought heroes to rent, rebuilt on each show.
    /// </summary>
    public class WindowRentSkins : CyreLor.UI.Window
    {
        [SerializeField]
        private RectTransform skinsOfferPlacer;
        List<DataUnitHero> dataUnitHeroes;
        List<CyreLor.UI.ItemSkinOffer> skinOfferItems;

        Dictionary<string, DataUnitHero> heroesOffer;
        DataUnitsHero allUnits;

        public override void Reaction(Message message, object[] parameters)
        {
            base.Reaction(message, parameters);

            if (message == Message.ItemClick)
            {

                // The ItemClick needs Page.SkinOffer at index 0 and reads the hero from the same
                // index.
                if (parameters.Get<Page>(0) == Page.SkinOffer)
                {
                    Debug.LogError("Rent Skin OnClick Not Implemented");

                    this.Event(Message.RentSkin, parameters.Get<DataUnitHero>(0));

                    this.Close(-1);
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();
        }    

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            Page onClosePage = parameters.Get<Page>(1);
            if (onClosePage != Page.none)
            {
                this.pageOnClose = onClosePage;
            }

            if (allUnits == null)
            {
                this.allUnits = ExtensionsBase.GetDatas<DataUnitsHero>(ReferenceType.Units);
            }

            this.dataUnitHeroes = new List<DataUnitHero>();
            DataUnitHero hero = null;
            // Picks three distinct unbought heroes, or every unbought hero when fewer are left.
            int count = Mathf.Min(3, this.allUnits.UnboughtCount);
            while (this.dataUnitHeroes.Count < count)
            {
                hero = this.allUnits.Random;
                if (hero.Bought || this.dataUnitHeroes.Contains(hero))
                {
                    continue;
                }
                else
                {
                    dataUnitHeroes.Add(hero);
                }
            }

            UpdateData();
        }

        /// <summary>
        /// Destroys previous offer items before making new ones so repeated shows do not stack
        /// them; an empty hero list closes the window.
        /// </summary>
        void UpdateData()
        {
            if (dataUnitHeroes != null && dataUnitHeroes.Count > 0)
            {
                if (skinOfferItems != null && skinOfferItems.Count > 0)
                {
                    foreach (var item in skinOfferItems)
                    {
                        item.DestroySelf();
                    }
                    skinOfferItems.Clear();
                }

                if (this.skinOfferItems == null)
                {
                    this.skinOfferItems = new List<CyreLor.UI.ItemSkinOffer>();
                }
                
                if (heroesOffer != null && heroesOffer.Count> 0)
                {
                    heroesOffer.Clear();
                }

                if (this.heroesOffer == null)
                {
                    this.heroesOffer = new Dictionary<string, DataUnitHero>();
                }

                foreach (DataUnitHero dataHero in dataUnitHeroes)
                {
                    var Item = ExtensionMethods.Create<CyreLor.UI.ItemSkinOffer>(UIItemType.ItemSkinOffer, skinsOfferPlacer, dataHero);

                    heroesOffer.Add(dataHero.Id, dataHero);
                    skinOfferItems.Add(Item);
                }
            }
            else
            {
                this.Close(-1);
            }
        }

    }
}
