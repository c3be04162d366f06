/*
 * Plays a chest-opening reward. AfterShow resets the closed-chest look and reads the gold amount
 * and the return page. A click hides the button and runs GiftGiverCotroller, which raises the
 * achievement and sound events, animates the chest frames, plays the coin particles and pays the
 * gold coin by coin. Three seconds later it requests the return page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CyreLor;
using CyreLor.UI;

namespace CyreLor.CROWD
{
    public class WindowOpenChest : Window
    {
        [SerializeField]
        private Button openChestButton;
        [SerializeField]
        private ParticleSystem Coins;
        [SerializeField]
        private GameObject Crown;
        [SerializeField]
        private Image chestImage;
        [SerializeField]
        private Sprite[] chestOpenSprites;
        /// <summary>
        /// Gold paid per opening. A nonzero parameter 0 in AfterShow replaces it, and the new value
        /// is kept for later showings.
        /// </summary>
        int goldAmount = 75;

        IEnumerator ChestOpener()
        {
            // Starts at frame 1 because AfterShow already shows frame 0; each frame lasts 0.04 s.
            for (int i = 1; i < chestOpenSprites.Length; i++)
            {
                yield return new WaitForSeconds(0.04f);
                chestImage.sprite = chestOpenSprites[i];
            }
        }

        IEnumerator CoinsGiver(int amount)
        {
            int current = 0;
            // Sends one AddMoney event of 1 per wait, so the total counts up instead of arriving
            // as a single sum. A wait cannot be shorter than a frame, so 75 coins take at least 75
            // frames.
            while (current < amount)
            {
                current++;
                Event(Message.AddMoney, 1, false, true);
                yield return new WaitForSeconds(0.01f);
            }
        }

        protected override void Awake()
        {            
            base.Awake();
            openChestButton.onClick.AddListener(OnTweenOpenChestButton);
        }

        void OnTweenOpenChestButton()
        {
            Debug.Log("OnTweenOpenChestButton");
            openChestButton.transform.TweenScale(OnOpenChestClick);        
        }

        void OnOpenChestClick()
        {
            openChestButton.gameObject.SetActive(false);
            StartCoroutine(GiftGiverCotroller());
        }

        IEnumerator GiftGiverCotroller()
        {
            Event(Message.AchieveIncrement,8);
            yield return new WaitForSeconds(0.3f);
            Event(Message.SoundRequest, 15);
            StartCoroutine(ChestOpener());
            yield return new WaitForSeconds(0.1f);            
            SpawnCoins();
            StartCoroutine(CoinsGiver(goldAmount));
            // The return page is requested three seconds after the coins start; CoinsGiver runs as
            // its own coroutine meanwhile.
            yield return new WaitForSeconds(3);
            UI.Reaction(Message.RequestPage, pageOnClose);
        }

        void SpawnCoins()
        {
            Coins.Play();
            Crown.SetActive(false);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

       

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            int bonus = parameters.Get<int>(0);
            if (bonus != 0)
            {
               goldAmount = bonus;
            }

            Crown.SetActive(true);
            // Puts the chest back on its closed frame so each showing animates from the start.
            chestImage.sprite = chestOpenSprites[0];
            openChestButton.gameObject.SetActive(true);

            // pageOnClose
            Page onClosePage = parameters.Get<Page>(1);
            if (onClosePage != Page.none)
            {
                this.pageOnClose = onClosePage;
            }

            UpdateData();
        }

        void UpdateData()
        {
            
        }

    }
}
