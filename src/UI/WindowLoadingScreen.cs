/*
 * Loading window that mirrors load progress on a slider and, once the profile has loaded, routes
 * the player onward. It reads a stored string to decide whether the privacy policy page must come
 * first; agreeing stores "yes" and routes again. On the way to the base page it may open the
 * offline-earning window a frame later, when the main tutorial is done and offline earnings are
 * waiting.
 */
using CyreLor;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Page = CyreLor.Page;

namespace CyreLor.UI
{
    public class WindowLoadingScreen : Window
    {
        [SerializeField] private Slider loadingProgressSlider = null;
        [SerializeField] private RateUsHelperMergeGames rateUsHelper = null;
        [SerializeField] private string privatePolicyKey = "strings.privatePolicy";

        private DataString dataPrivatePolicy = null;

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            switch (message)
            {
                case Message.LoadingProgress:
                    if (loadingProgressSlider != null)
                    {
                        loadingProgressSlider.value = parameters.Get<float>(0);
                    }
                    break;
                case Message.ProfileLoaded:
                    ToNext();
                    break;
                case Message.PrivatePolicyAgreed:
                    // dataPrivatePolicy is only fetched inside ToNext, so this relies on an
                    // earlier ProfileLoaded having run it.
                    dataPrivatePolicy.Set("yes");
                    ToNext();
                    break;
            }
        }

        /// <summary>
        /// Проверка согласия с политикой конфиденциальности и выход из окна
        /// </summary>
        private void ToNext()
        {
            dataPrivatePolicy = ExtensionsBase.GetData<DataString>(ReferenceType.Strings, privatePolicyKey);

            // Only an existing entry with an empty value leads to the policy page; a missing entry
            // or any stored value goes to the base page.
            if (dataPrivatePolicy != null && dataPrivatePolicy.Value.IsNullOrEmpty())
            {
                Event(Message.RequestPage, Page.PrivatePolicy);
            }
            else
            {
                Event(Message.RequestPage, Page.Base);

                var dataMainBackground = ExtensionsBase.GetData<DataTutorial>(ReferenceType.Tutorials, "tutorials.main");
                var dataSlots = ExtensionsBase.GetDatas<DataSlots>(ReferenceType.Slots);
                if (dataMainBackground.IsCompleted && dataSlots.GetOfflineEarningValue() > 0)
                {
                    // The coroutine runs through the static coroutine service with this window
                    // passed as its owner.
                    ExtensionsBase.Instance<ICoroutines>(StaticType.Coroutines).StartStaticCoroutine(this, OfflineEarningRoutine());
                }
            }
        }

        private IEnumerator OfflineEarningRoutine()
        {
            // The rest of the routine runs one frame after the Base page was requested.
            yield return null;
            rateUsHelper.Init(Payer);
            ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.OfflineEarning);
        }
    }
}
