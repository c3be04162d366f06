using System;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// A player rank: its level, the experience it costs, the experience within it and its rewards.
    /// </summary>
    public interface IRank
    {
        long Level { get; }

        double Cost { get; }

        Clamper Expa { get; set; }

        string Name { get; }

        string Icon { get; }

        Sprite IconSprite { get; }

        ReferencePrices Rewards { get; }

        Action OnUpdate { get; set; }
    }
}
