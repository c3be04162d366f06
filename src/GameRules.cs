/*
 * Scene component that chooses a rules processor from the serialized Rules value and forwards
 * lifecycle and game events to it. The choice is made on the first use of Processor: it takes the
 * matching serialized processor if that field is set, otherwise a new instance, and caches it for
 * the object's lifetime. Start hands control to the processor's Start, which subscribes it to
 * network events. OnDestroy unsubscribes it after the base cleanup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor {
    public class GameRules : StaticBehaviour, IGameRules {
        [SerializeField]
        private Rules rules = Rules.TeamDeathmatch;

        [SerializeField]
        private TeamDeathmatchProcessor teamDeathmatchProcessor;

        [SerializeField]
        private DeathmatchProcessor deathmatchProcessor;

        [SerializeField]
        private BattleRoyaleProcessor battleRoyaleProcessor;

        private IGameRulesProcessor processor;

        /// <summary>
        /// Reads the cached field, not Processor, so Processor must already have been used, as
        /// Start does, before Teams is read.
        /// </summary>
        public Dictionary<int, TeamNet> Teams {
            get {
                return processor.Teams;
            }
        }

        /// <summary>
        /// If rules matches none of the cases, processor stays null and the next access tries
        /// again.
        /// </summary>
        protected virtual IGameRulesProcessor Processor {
            get {
                if ( processor == null ) {
                    switch ( rules ) {

                        case Rules.TeamDeathmatch:
                            processor = teamDeathmatchProcessor == null ? new TeamDeathmatchProcessor(): teamDeathmatchProcessor;
                        break;

                        case Rules.Deathmatch:
                            processor = deathmatchProcessor == null ? new DeathmatchProcessor() : deathmatchProcessor;
                        break;

                        case Rules.BattleRoyale:
                            processor = battleRoyaleProcessor == null ? new BattleRoyaleProcessor() : battleRoyaleProcessor;
                        break;
                    }
                }

                return processor;
            }
        }

        public override StaticType StaticType {
            get {
                return CyreLor.StaticType.GameRules;
            }
        }

        #region ISubscriber

        /// <summary>
        /// Passes messages straight to the base. Network events reach the processor through its own
        /// subscription, not through this method.
        /// </summary>
        public override void Reaction( Message message, object[] parameters ) {
            base.Reaction( message, parameters );
        }

        #endregion
        
        protected override void Awake() {
            base.Awake();
        }

        #region MonoBehaviour methods

        private void Start() {
            Processor.Start();
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            Processor.OnDestroy();
        }

        #endregion
        

        #region IGameRules methods

        protected virtual void OnStartGame() {
            Processor.OnStartGame();
        }

        protected virtual void OnPlayerLoaded(INetPlayer player) {
            Processor.OnPlayerLoaded( player );
        }

        protected virtual void OnPlayerDeath( INetPlayer player, INetPlayer performer ) {
            Processor.OnPlayerDeath( player, performer );
        }

        #endregion
    }
}
