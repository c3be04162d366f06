/*
 * Holds one saved item that points at a reference entry through Type and ReferenceId and has its
 * own Id. It round-trips through a dictionary of id, referenceId and type. Send raises
 * OnChangedItem, which DataCollection wires to its own Send, so a change marks the collection for
 * saving. Pay, CheckPay and Reward accept by default.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class Data : IData
    {
        ReferenceType referenceType;
        IReference reference;
        string id = string.Empty;
        string referenceId = string.Empty;

        public Data(Dictionary<string, object> data)
        {
            Deserealize(data);
        }

        /// <summary>
        /// Copies only Id and Type from the reference and leaves the cached reference null, so the
        /// first Reference read looks it up.
        /// </summary>
        public Data(string id, IReference reference)
        {
            Id = id;
            ReferenceId = reference.Id;
            Type = reference.Type;
        }

        public System.Action OnChangedItem { get; set; }


        public virtual float GetBonus(SettingName settingName) { return 0; }

        public virtual double Score { get; set; }
        public virtual long PriceDependenceValue => 0;


        public ReferenceType Type { get => referenceType; set => referenceType = value; }

        public string ReferenceId { get => referenceId; set => referenceId = value; }
        public string Id { get => id; set => id = value; }
        /// <summary>
        /// Looks the entry up again whenever the cache is empty or holds a different id than
        /// ReferenceId. A failed TryGetValue sets the cache to null, so the call returns null after
        /// the log and the next read retries.
        /// </summary>
        public virtual IReference Reference
        {
            get
            {
                if (reference == null || reference.Id != ReferenceId)
                {
                    ReferenceCollection collection = Type.GetRefs<ReferenceCollection>();
                    if (collection == null)
                    {
                        Debug.LogErrorFormat("Reference collection '{0}' was not found!", Type);
                        return null;
                    }

                    if (!collection.ItemsDict.TryGetValue(ReferenceId, out reference))
                    {
                        Debug.LogErrorFormat("{0} with id '{1}' was not found!", Type, ReferenceId);
                    }
                }
                return reference;
            }
        }

        public virtual Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = new Dictionary<string, object>()
            {
                ["id"] = Id,
                ["referenceId"] = ReferenceId,
                ["type"] = Type,
            };

            return data;
        }

        public virtual void Deserealize(Dictionary<string, object> data)
        {
            Id = data.Extract<string>("id");
            ReferenceId = data.Extract<string>("referenceId");
            // The type is read as a boxed long and cast to the enum; Extract logs and returns 0
            // when the stored value has another type.
            Type = (ReferenceType)data.Extract<long>("type");
        }

        public virtual bool CheckPay(IPrice price, IPayer payer)
        {
            return true;
        }

        public virtual bool Pay(IPrice price, IPayer payer)
        {
            return true;
        }

        public virtual bool Reward(IPrice price, IPayer payer)
        {
            return true;
        }

        public void Send()
        {
            if (OnChangedItem != null)
            {
                OnChangedItem.Invoke();
            }
        }
    }
}
