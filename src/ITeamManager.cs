using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Team colours.
    /// </summary>
    public interface ITeamManager : IStatic
    {
        Color GetColor(int team);
    }
}
