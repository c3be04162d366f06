/*
 * Hands out rewards from a list in turn. The position in that list is kept in a separate DataLong
 * record named by the reference's DataCounterId. DataRewardsCounter creates one DataRewardCounter
 * per reference or saved dictionary. It is not saved through this object's own Serialize.
 */
using System;
using System.Collections.Generic;
using CyreLor;
using UnityEngine;

namespace CyreLor
{
    public class DataRewardsCounter : DataCollection
    {
        public DataRewardsCounter() { }
        protected override ReferenceType ReferenceType => ReferenceType.CounterRewards;
        protected override Data Create(Dictionary<string, object> dictionary)
        {
            return new DataRewardCounter(dictionary);
        }
        protected override Data Create(IReference reference)
        {
            // The new item's id is its position at creation: "0", "1" and so on.
            return new DataRewardCounter(Items.Count.ToString(), reference);
        }
    }    
    public class DataRewardCounter : Data
    {
        /// <summary>
        /// Cached by the Counter setter. The getter looks the record up again whenever this field
        /// is still null.
        /// </summary>
        DataLong counter;

        public DataRewardCounter(string id, IReference reference) : base(id, reference) { }

        public DataRewardCounter(Dictionary<string, object> data) : base(data) { }

        public int Counter
        {
            get => (int)(counter ?? ExtensionsBase.GetData<DataLong>(ReferenceType.Longs, Reference.DataCounterId)).Value;
            set 
            {
                if(counter == null)
                {
                    counter = ExtensionsBase.GetData<DataLong>(ReferenceType.Longs, Reference.DataCounterId);
                }
                counter.Set(value);
            }
        }

        /// <summary>
        /// Moves to the next reward before returning it, wrapping to 0 at the end of the list. With
        /// 3 rewards and a stored counter of 2, the counter goes to 3, is reset to 0, and reward 0
        /// is returned. From a stored 0, the first call returns reward 1.
        /// </summary>
        public ReferenceRewardUniversal Get()
        {
            Counter++;
            if(Counter >= Reference.Rewards.Items.Count)
            {
                Counter = 0;
            }
            ReferenceRewardUniversal reward = (ReferenceRewardUniversal)Reference.Rewards.Items[Counter];
            return reward;
        }

        /// <summary>
        /// Sends the change before the base reward runs.
        /// </summary>
        public override bool Reward(IPrice price, IPayer payer)
        {
            Send();
            return base.Reward(price, payer);
        }

        /// <summary>
        /// Reads the amount of the reward at the current counter without moving it forward.
        /// </summary>
        public double GetAmount(IPayer payer)
        {
            return((ReferenceRewardUniversal)this.Reference.Rewards.Items[Counter]).GetAmount(payer);
        }

        public new ReferenceRewardCounter Reference => (ReferenceRewardCounter)base.Reference;

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
        }

        public override Dictionary<string, object> Serialize()
        {
            var result = base.Serialize();
            return result;
        }
    }
}
