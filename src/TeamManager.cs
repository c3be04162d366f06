using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The colour of each team, by team index.
    /// </summary>
    public class TeamManager : StaticBehaviour, ITeamManager
    {
        [SerializeField] private Color[] colors = { Color.blue, Color.red };

        public override StaticType StaticType => StaticType.TeamManager;

        public Color GetColor(int team)
        {
            return colors[team];
        }
    }
}
