/*
 * Three serializable variants decide whether the shared check in RateUsHelperBase.Init runs at
 * all. One runs it only at settings level 5 or more, and one only when the daily-wins counter
 * exists and is above zero. The third overrides Init with an empty body, so it never requests the
 * rate-us page.
 */
namespace CyreLor.UI
{
    using UnityEngine;


    [System.Serializable]
    public class RateUsHelperMergeGames : RateUsHelperBase
    {
        ReferenceSettingsLevelHelper levelHelper;

        public override void Init(IPayer payer)
        {
            // A fresh helper is made on every Init call and read right away; level 4 or below
            // skips the prompt check entirely.
            levelHelper = new ReferenceSettingsLevelHelper();

            if (levelHelper.CurrentSettings.Level >= 5)
            {
                base.Init(payer);
            }
        }

    } // End Class

    [System.Serializable]
    public class RateUsHelperCityGangs : RateUsHelperBase
    {
        [SerializeField] string dataWinDailyId = "longs.wins.daily";

        DataLong dataWinDaily;

        public override void Init(IPayer payer)
        {
            Debug.Log("Init in CityGangs");

            dataWinDaily = ExtensionsBase.GetData<DataLong>(ReferenceType.Longs, dataWinDailyId);

            if (dataWinDaily != null && dataWinDaily.Value > 0)
            {
                base.Init(payer);
            }
        }
    } // End Class

    [System.Serializable]
    public class RateUsHelperHero : RateUsHelperBase
    {
        public override void Init(IPayer payer){}
    }
}
