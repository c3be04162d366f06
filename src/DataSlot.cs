/*
 * Tracks one slot's unit, display state, box type and the time of its last earning. SetUnit and
 * SetState change the slot and announce the change through Send. DataUnit resolves the unit from
 * the common profile by UnitId and caches it. Earning and GetFullEarning compute income since
 * LastEarnedTS from the unit and then restamp the time, so each interval is counted once.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class DataSlot : Data
    {
        private DataUnit dataUnit;

        public DataSlot(string id, IReference reference) : base(id, reference)
        {
        }

        public DataSlot(Dictionary<string, object> data) : base(data)
        {
        }

        public double LastEarnedTS { get; set; }

        public string UnitId { get; set; }

        public UnitState State { get; set; }

        public UnitBoxType BoxType { get; set; }

        public  void SetState(UnitState state)
        {
            State = state;

            if (State == UnitState.Busy)
            {
                LastEarnedTS = ExtensionMethods.CurrentTime();
            }

            Send();
        }

        /// <summary>
        /// Returns null when there is no unit id. The profile lookup is repeated only when the
        /// cached unit no longer matches UnitId.
        /// </summary>
        public DataUnit DataUnit
        {
            get
            {
                if (UnitId.IsNullOrEmpty())
                {
                    return null;
                }

                if (dataUnit == null || dataUnit.ReferenceId != UnitId)
                {
                    dataUnit = ExtensionsBase.Instance<IProfileCommon>(StaticType.ProfileCommon).GetDatas<DataUnits>(ReferenceType.Units).GetItem<DataUnit>(UnitId);
                }

                return dataUnit;
            }
        }

        /// <summary>
        /// A zero timestamp means the slot has never been stamped: that call only records the
        /// current time and earns 0. Each later call returns the unit's earning since the stamp,
        /// scaled by k.
        /// </summary>
        public double Earning(float k)
        {
            if (LastEarnedTS == 0.0d)
            {
                SaveEarningTS();
                return 0.0;
            }

            double earned = this.DataUnit.Earning(LastEarnedTS) * k;
            SaveEarningTS();

            return earned;
        }

        /// <summary>
        /// Uses the same stamping rule as Earning, but calls the unit's GetEarning and multiplies
        /// by the OfflineEarning bonus from the summary info. It also sends a change notice in both
        /// branches.
        /// </summary>
        public double GetFullEarning()
        {
            if (LastEarnedTS == 0.0d)
            {
                SaveEarningTS();

                Send();

                return 0.0;
            }

            double earned = this.DataUnit.GetEarning(LastEarnedTS);
            SaveEarningTS();

            Send();

            return earned * ExtensionsBase.Instance<ISummaryInfo>(StaticType.SummaryInfo).GetSummary(SettingName.OfflineEarning).Bonus;
        }

        public void SaveEarningTS()
        {
            LastEarnedTS = ExtensionMethods.CurrentTime();
        }

        public void SetUnit(string unitId, UnitAction action)
        {
            UnitId = unitId;

            // Removed and Moved do not count toward the unit's owned number. Every other action
            // with a unit id does, and Merged is passed along as a flag.
            bool bought = (action != UnitAction.Removed && action != UnitAction.Moved);

            if (!UnitId.IsNullOrEmpty())
            {
                if (bought)
                {
                    DataUnit.IncrementOwnNumber(action == UnitAction.Merged);
                }

                // Units that arrive as GeneratedGold, Generated or Bought start Hidden with the
                // matching box type. Other actions show the unit as Normal, and a slot with no
                // unit is Hidden.
                if (action == UnitAction.GeneratedGold || action == UnitAction.Generated || action == UnitAction.Bought)
                {
                    State = UnitState.Hidden;
                    BoxType = action == UnitAction.GeneratedGold ? UnitBoxType.Gold : action == UnitAction.Generated ? UnitBoxType.Generated : UnitBoxType.Bought;
                }
                else
                {
                    State = UnitState.Normal;
                }
            }
            else
            {
                State = UnitState.Hidden;
            }

            Send();
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            UnitId = data.Extract<string>("unitId");
            State = (UnitState)data.Extract<long>("state");
            LastEarnedTS = data.Extract<double>("lastEarnedTS");

            // A slot saved as Busy with no unit is demoted to Hidden on load. That also calls
            // Send.
            if (UnitId.IsNullOrEmpty() && State == UnitState.Busy)
            {
                SetState(UnitState.Hidden); 
            }
        }

        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = base.Serialize();
            data["unitId"] = UnitId;
            data["state"] = State;
            data["lastEarnedTS"] = LastEarnedTS;
            return data;
        }
    }
}
