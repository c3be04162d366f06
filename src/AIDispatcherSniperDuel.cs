/*
 * Populates a newly created room with bots. After the base dispatcher handles the message,
 * CreateRoom loads the weapon data once and then spawns maxBotsCount units through the connector,
 * each with a randomly chosen weapon id. Each unit gets a ColliderInfo and an AISniperDuel set as
 * its unit controller's AI, with a search action for the Calmness status, before its
 * NetObjectsDisabler is initialized.
 */
using System;
using CyreLor.BOTS;
using UnityEngine;
using Random = UnityEngine.Random;

namespace CyreLor
{
    public class AIDispatcherSniperDuel : AIDispatcherBase
    {
        #region Private fields

        private DataWeapons weapons;

        /// <summary>
        /// Bots spawned per CreateRoom; zero or less spawns none, and every CreateRoom message
        /// spawns a fresh batch.
        /// </summary>
        [SerializeField] private int maxBotsCount = 5;

        #endregion
             
        #region Reactor
        public override void Reaction(Message message, object[] parameters)
        {
            base.Reaction(message, parameters);

            switch (message)
            {
                case Message.CreateRoom:
                    // Weapon data is fetched on the first CreateRoom only and reused for later
                    // rooms.
                    if (weapons == null)
                    {
                        weapons = ExtensionsBase.GetDatas<DataWeapons>(ReferenceType.Weapons);
                    }

                    for (int i = 0; i < maxBotsCount; i++)
                    {
                        GameObject go = ExtensionsBase.Instance<IConnector>(StaticType.Connector).SpawnWithTeam(true, weapons.Random.Id);
                        ColliderInfo collider = go.GetOrAdd<ColliderInfo>();
                        collider.Init();
                        CyreLor.BOTS.AISniperDuel AIRot = new CyreLor.BOTS.AISniperDuel(go);
                        go.GetComponent<IUnitController>().AI = AIRot;
                        AIRot.AddAction(AIStatus.Calmness, ActionsFactory.CreateSearch(true, 0.01f, AIRot));
                        Debug.LogError("Create Search");
                        AIRot.Main = true;
                        go.GetComponent<NetObjectsDisabler>().Init();
                    }
                    break;
            }
        }
        #endregion
    }

}
