/*
 * Builds one multiplicative bonus per setting from groups of bonus entries and lets callers look
 * up a group by its setting. Each DataBonusSummary holds the DataBonusInfo entries for one
 * SettingName, and SummaryInfoMergeGames indexes its groups by that setting on the first lookup.
 * That first lookup also calls Init on each group, which initialises its entries and subscribes to
 * them, so a group's OnChanged fires whenever any of its entries changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class DataBonusSummary
    {
        // ПОЛЯ И СВОЙСТВА

        #region  
        [SerializeField] private DataBonusInfo[] bonuses;
        [SerializeField] private SettingName settingName = SettingName.Earning;

        public Action OnChanged { get; set; }

        public SettingName SettingName => settingName;

        /// <summary>
        /// Entries combine as the product of (1 + entry bonus): entries of 0.1 and 0.2 give 1.1 ×
        /// 1.2 = 1.32, and an empty array gives 1.
        /// </summary>
        public float Bonus
        {
            get
            {
                float _bonus = 1f;

                foreach (DataBonusInfo info in bonuses)
                {
                    _bonus *= 1f + info.GetBonus(settingName);
                }

                return _bonus;
            }
        }
        #endregion

        // СТАНДАРТНЫЕ МЕТОДЫ

        #region 

        // ОСТАЛЬНЫЕ МЕТОДЫ

        #region 
        public void Init()
        {
            foreach (DataBonusInfo info in bonuses)
            {
                info.Init();

                info.OnChanged += OnChangedChild;
            }
        }

        private void OnChangedChild()
        {
            OnChanged?.Invoke();
        }
        #endregion
        #endregion

    }
    public class SummaryInfoMergeGames : StaticBehaviour, ISummaryInfo
    {
        // ПОЛЯ И СВОЙСТВА

        #region  
        [SerializeField] private DataBonusSummary[] summary;

        private Dictionary<SettingName, DataBonusSummary> dictionary;

        public override StaticType StaticType => StaticType.SummaryInfo;

        /// <summary>
        /// Built lazily on first access, so Init runs once per group, and only when a summary is
        /// first requested; if two groups share a SettingName, the later one replaces the earlier
        /// in the map.
        /// </summary>
        private Dictionary<SettingName, DataBonusSummary> Dictionary
        {
            get
            {
                if (dictionary == null)
                {
                    dictionary = new Dictionary<SettingName, DataBonusSummary>();
                    foreach (DataBonusSummary dataBonus in summary)
                    {
                        dataBonus.Init();

                        dictionary[dataBonus.SettingName] = dataBonus;
                    }
                }
                return dictionary;
            }
        }

        #endregion

        // СТАНДАРТНЫЕ МЕТОДЫ

        #region 

        // ОСТАЛЬНЫЕ МЕТОДЫ

        #region 
        public DataBonusSummary GetSummary(SettingName settingName)
        {
            DataBonusSummary result = null;

            // A missing setting logs an error and returns null, so callers must handle null.
            if (!Dictionary.TryGetValue(settingName, out result))
            {
                Debug.LogErrorFormat("Summary '{0}' was not found!", settingName);
            }

            return result;
        }
        #endregion
        #endregion
    }
}
