using System;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// A price or a reward: checked, paid or given to a payer, with the texts and icon that show it.
    /// </summary>
    public interface IPrice : IReference
    {
        string ResourceId { get; }

        string Icon { get; }

        string TextLeft { get; }

        string TextRight { get; }

        Color Color { get; }

        string GetIcon(string type, string quality = "");

        bool Check(IPayer payer);

        bool Pay(IPayer payer, Action<bool> callback = null);

        double GetAmount(IPayer payer);

        string GetAmountString(IPayer payer);
    }
}
