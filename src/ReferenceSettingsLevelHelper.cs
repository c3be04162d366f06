/*
 * Finds the level-settings entry for how far the player has got, and the unit id offered for fast
 * buy at that level.
 */
namespace CyreLor
{
	public class ReferenceSettingsLevelHelper
	{
		private ReferenceUnits units;
		private ReferenceSettingsUnitLevels settingsUnitsLevels;

		public ReferenceSettingsLevelHelper()
		{
			units = ExtensionsBase.GetRefs<ReferenceUnits>(ReferenceType.Units);
			settingsUnitsLevels = ExtensionsBase.GetRefs<ReferenceSettingsUnitLevels>(ReferenceType.LevelSettings);
		}

		public ReferenceSettingsUnitLevel CurrentSettings
		{
			get
			{
				DataUnits units = ExtensionsBase.GetDatas<DataUnits>(ReferenceType.Units);

				long maxLevel = -1;
				foreach (DataUnit item in units.Items)
				{
					// The scan stops at the first unowned unit, so only units before it in
					// collection order count. For example, owned counts 3, 1, 0, 2 use only the
					// first two units' levels.
					if(item.OwnNumber == 0)
						break;

					ReferenceUnit unit = item.Reference;
					
					if(unit.Level > maxLevel)
						maxLevel = unit.Level;
				}

				ReferenceSettingsUnitLevel referenceSettingsLevel = null;
				
				// Falls back to level 1 when no settings exist for the level found, including
				// maxLevel -1 when the first unit is unowned.
				if(!settingsUnitsLevels.ItemsByLevel.TryGetValue(maxLevel, out referenceSettingsLevel))
					referenceSettingsLevel = settingsUnitsLevels.ItemsByLevel[1];
				
				return referenceSettingsLevel;
			}
		}

		public string CurrentFastBuyUnitId
		{
			get
			{
				// The dictionary indexer throws when no unit has the settings' FastBuyLevel.
				return units.ItemsByLevel[CurrentSettings.FastBuyLevel].Id;
			}
		}
	}
}
