/*
 * Registers itself as a subscriber of the Connector static on Start and passes every Reaction
 * straight to the base class; Kill, RemoveBot, SetBot and SetOwner have empty bodies here.
 */
using CyreLor.BOTS;
using UnityEngine;

namespace CyreLor
{
    public class AIDispatcherBase : StaticBehaviour, IAIDispacther
    {
        /// <summary>
        /// Virtual so derived dispatchers can back the bot count differently.
        /// </summary>
        public virtual int CurrentBots { get; set; }

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);
        }

        private void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.Connector, this);
        }

        public void Kill(Vector3 position)
        {

        }

        public void RemoveBot()
        {
            
        }

        public void SetBot(ColliderInfo bot, int team, Data data)
        {

        }

        public void SetOwner(int oldTeam, int newTeam, AI bot)
        {
            
        }
    }
}
