/*
 * Pushes one team number to every ITeam component on this object and its children, at Start from
 * the serialized value and on each SetTeam call.
 */
using UnityEngine;

namespace CyreLor
{
    public class TeamController : MonoBehaviour
    {
        [SerializeField]
        int team;

        ITeam[] teams;

        void Start()
        {
            SetTeam(team);
        }

        public void SetTeam(int team)
        {
            this.team = team;
            if(teams == null)
            {
                // The child list is collected once and reused, so ITeam components added later do
                // not receive the team.
                teams = GetComponentsInChildren<ITeam>();
            }

            for (int i = 0; i < teams.Length; i++)
            {
                teams[i].Team = team;
            }
        }
    }
}
