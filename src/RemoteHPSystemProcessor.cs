/*
 * Handles a hit without changing hit points itself. It rolls and scales damage like the local
 * processor and looks up the attacking player. When that player belongs to this client, it records
 * statistics and the hit achievement. It then fires a hit event and, from the attacker's client,
 * sends the damage to the master.
 */
using UnityEngine;

namespace CyreLor
{
    public class RemoteHPSystemProcessor : HPSystemProcessor
    {
        /// <summary>
        /// Unlike the other variants, this does not call the base method and has no destroyed or
        /// same-team guard before rolling.
        /// </summary>
        public override void Process(int performerId, UnityEngine.Collider collider, Settings parameters, int team)
        {
            Debug.LogWarningFormat(hpSystem, "{0} process: collider: {1}; parameters: {2}; performer: {3}; team: {4}", hpSystem.name,
                collider.GetName(), parameters.ToString(), performerId, team);


            ColliderDependence dependence = null;

            var col = collider;


            float damage = parameters[SettingName.Damage].RandomValue();

            ColliderType coliderType = ColliderType.None;

            if (col != null)
            {
                if (col.GetType() == typeof(SphereCollider))
                {
                    coliderType = ColliderType.Head;
                }
                else
                {
                    coliderType = ColliderType.Body;
                }

                if (hpSystem.Dependencies.TryGetValue(col, out dependence))
                {
                    damage *= dependence.GetMultiplier(col);
                }
            }
            else
            {
                Debug.LogErrorFormat(hpSystem, "{0} collider is null!", hpSystem.name);
            }


            // The cap keeps both the statistics and the sent amount within the remaining hit
            // points. For example, with HP 20, a scaled roll of 35 reports 20.
            damage = Mathf.Min(damage, hitPoints.current);


            INetPlayer performer = ExtensionsBase.Instance<IMaster>(StaticType.Master).GetPlayerByOwnerID(performerId);

            if (performer == null)
            {
                Debug.LogErrorFormat(hpSystem, "{0} nwPlayer is null! PeformerId: {1}", hpSystem.name, performerId);

                return;
            }

            if (performer.IsMine && damage > 0f)
            {
                ((ISubscriber)ExtensionsBase.Instance(StaticType.Statistics)).Reaction(Message.StatisticUpdate, StatisticParameter.Damage, damage, true);
                ((ISubscriber)ExtensionsBase.Instance(StaticType.Statistics)).Reaction(Message.StatisticUpdate, StatisticParameter.Hits, 1f, true);

                ((ISubscriber)ExtensionsBase.Instance(StaticType.UI)).Reaction(Message.BattleAchieveRequest, "iHit", (int)damage);
            }


            // With team damage off, a teammate's hit stops here, after statistics are recorded, so
            // no event fires and nothing is sent.
            if (!ExtensionsBase.Instance<IMaster>(StaticType.Master).TeamDamage && performer.TeamID == hpSystem.Team)
            {
                Debug.LogErrorFormat(hpSystem, "{0} nwPlayer.TeamID == hpSystem.Team! Team: {1}", hpSystem.name, hpSystem.Team);

                return;
            }


            hpSystem.Event(Message.Hit, new object[] { hitPoints.Clone(), performer.Transform } );
                
     
            // The damage is sent only when the attacker is this client's own player, tagged with
            // the target's view id and the collider type.
            if (performer.IsMine)
            {
                ExtensionsBase.Instance<IMaster>(StaticType.Master).Damage(performerId, hpSystem.ViewID, damage, coliderType);
            }
        }
    }
}
