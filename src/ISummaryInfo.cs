/*
 * A static service that returns a DataBonusSummary for each SettingName.
 */
namespace CyreLor
{
    public interface ISummaryInfo : IStatic
    {
        DataBonusSummary GetSummary(SettingName settingName);
    }
}
