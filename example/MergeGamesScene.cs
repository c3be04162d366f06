using System.Linq;
using CyreLor;
using CyreLor.QUESTS;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The merge game's first scene: the common services with its profile and reference tables,
    /// then the drop generator, drag and drop, the shop's buy dispatcher, the bonus summaries and the board's effects. The
    /// board and its windows are UIMain's parts, Resources/UI/MergeGames/Parts.
    /// </summary>
    public static partial class MergeGamesScene
    {
        public static GameObject Build()
        {
            GameObject services = CommonScene.Build<ProfileMergeGames, ReferencesContainerMergeGames, GameManager>("MergeGames", AddEffects);
            // The slot table's inspector fields, which its dictionary form leaves out.
            Prefabs.Fill(services.GetComponent<ReferencesContainerMergeGames>(), SlotPrices);
            // The bonus tables keep their rows in serialized fields only: filled as the scene holds them.
            foreach (string table in new[] { "timeBonuses", "randomBonuses", "actions", "timeWarps", "roulettes" })
            {
                Prefabs.Fill(services.GetComponent<ReferencesContainerMergeGames>(), "{\"" + table + "\": " + Resources.Load<TextAsset>("Data/MergeGames/" + table).text + "}");
            }
            // The VIP offer's gifts are its serialized field only.
            JsonUtility.FromJsonOverwrite(VipGifts, ReferenceType.Purchases.GetRef<ReferencePurchase>("zalrarel.mergeship.purchases.vip"));
            // The tutorial's steps and the features' requirements are serialized fields only.
            foreach (string table in new[] { "tutorials", "features" })
            {
                Prefabs.Fill(services.GetComponent<ReferencesContainerMergeGames>(), "{\"" + table + "\": " + Resources.Load<TextAsset>("Data/MergeGames/" + table).text + "}");
            }
            services.AddComponent<TutorialMergeGames>();
            Prefabs.Fill(new GameObject("Quests").AddComponent<QuestsController>(), Quests);
            // Selection of UI elements (the career window selects its tab toggles).
            new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            services.AddComponent<CaseGenerator>();
            services.AddComponent<DragAndDropController>();
            services.AddComponent<InGameShopMergeGames>();
            AddShop(services);
            Prefabs.Fill(services.AddComponent<SummaryInfoMergeGames>(), Summaries);
            return services;
        }

        /// <summary>
        /// Effect ids index the list: every id the board plays gets the same pooled particles; the
        /// last is UIMain's touch trail.
        /// </summary>
        private static int AddEffects(GameObject services)
        {
            Prefabs.Fill(new GameObject("Effects").AddComponent<Effects>(),
                "{\"effects\": [" + string.Join(", ", Enumerable.Range(0, 17).Select(i => "{\"id\": " + i + ", \"resource\": \"MergeEffect\"}")) + ", {\"id\": 17, \"resource\": \"Trail\"}]}");
            return 17;
        }

        private const string SlotPrices = @"{""slots"": {
            ""offLineEarningAdsPrice"": {""id"": ""slots.offlineEarning.ads"", ""category"": ""offline_earning"", ""placementId"": ""rewardedVideo"", ""amountText"": ""label_free"", ""requirement"": {}},
            ""offLineEarningGemsPrice"": {""id"": ""slots.offlineEarning.gems"", ""category"": ""offline_earning"", ""resourceType"": ""Resources"", ""resourceId"": ""resources.gems"", ""amount"": 10}}}";

        private const string VipGifts = @"{""permanentBonuses"": {""items"": [
            {""id"": ""purchases.vip.trackEarning"", ""resourceType"": 15, ""resourceId"": ""permanentBonuses.trackEarning"", ""textRight"": ""+50%""},
            {""id"": ""purchases.vip.offlineEarnings"", ""resourceType"": 15, ""resourceId"": ""permanentBonuses.offlineEarnings"", ""textRight"": ""+50%""},
            {""id"": ""purchases.vip.unitsDiscount"", ""resourceType"": 15, ""resourceId"": ""permanentBonuses.unitsDiscount"", ""textRight"": ""-20%""}]}}";

        private const string Summaries = @"{""summary"": [
            {""settingName"": ""Earning"", ""bonuses"": [{""id"": ""permanentBonuses.trackEarning""}, {""id"": ""timeBonuses.earningboost"", ""type"": ""TimeBonuses""}]},
            {""settingName"": ""Speed"", ""bonuses"": [{""id"": ""timeBonuses.speedboost"", ""type"": ""TimeBonuses""}]},
            {""settingName"": ""OfflineEarning"", ""bonuses"": [{""id"": ""permanentBonuses.offlineEarnings""}]}]}";

        private const string Quests = @"{""quests"": [{""id"": 1, ""view"": {""name"": ""quests.story.1.name"", ""description"": ""quests.story.1.description"", ""icon"": ""UI/Icons/quest_1""}},
            {""id"": 2, ""subQuests"": [1], ""view"": {""name"": ""quests.story.2.name"", ""description"": ""quests.story.2.description"", ""icon"": ""UI/Icons/quest_2""}}]}";
    }
}
