/*
 * Shared match logic for rules processors: it tracks loaded players by view ID and teams by ID,
 * and drives the match phases through network events. Start subscribes the processor to the net
 * events dispatcher, and Reaction then turns incoming phase changes, timer ticks, deaths, spawns
 * and exits into UI messages. On the master client, once enough players have loaded while the
 * phase is WaitingForMatch, OnStartWaiting counts down to OnStartGame, which counts down to
 * OnEndGame. Any client that receives a Result phase counts down again to OnStartExit and
 * disconnects. Phase changes and each timer tick are broadcast with RaiseEventAll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor {
    [System.Serializable]
    public abstract class GameRulesBase : IGameRulesProcessor {
        /// <summary>
        /// Seconds counted down both in the waiting phase before the game and after the result
        /// before exiting.
        /// </summary>
        [SerializeField]
        private int waitTime = 60;

        /// <summary>
        /// Length of the game phase in seconds, counted down before OnEndGame.
        /// </summary>
        [SerializeField]
        private int gameTime = 60;

        /// <summary>
        /// Number of loaded players the master needs before it starts the waiting countdown.
        /// </summary>
        [SerializeField]
        private int minPlayers = 2;

        [SerializeField]
        private int maxPlayers = 6;

        private Dictionary<int, TeamNet> teams;

        /// <summary>
        /// Loaded players keyed by Sync.ViewID, filled by OnPlayerLoaded and emptied by
        /// OnPlayerExit.
        /// </summary>
        private Dictionary<int, INetPlayer> players = new Dictionary<int, INetPlayer>();

        /// <summary>
        /// Local copy of the match phase, set by this processor's own transitions and by received
        /// GamePhase events.
        /// </summary>
        private GamePhase phase;

        public Dictionary<int, TeamNet> Teams {
            get {
                if ( teams == null ) {
                    teams = new Dictionary<int, TeamNet>();
                }
                return teams;
            }
        }

        /// <summary>
        /// Never returns null: a missing id gets a new empty team stored under it. The new team's
        /// ID property is left at 0.
        /// </summary>
        public TeamNet GetTeam(int id) {
            TeamNet team = null;
            if ( !Teams.TryGetValue( id, out team ) ) {
                team = new TeamNet();
                Teams[id] = team;
            }
            return team;
        }

        #region ISubscriber

        public string Description {
            get {
                return "[GameRulesBase]";
            }
            // Assignments are ignored, and Description always returns the fixed text.
            set {
                
            }
        }

        /// <summary>
        /// Only NetMessageReceive is handled. A GamePhase event updates the stored phase and
        /// announces it to the UI. The Game phase hides the result view. The Result phase shows it
        /// with the calculated result and starts a waitTime countdown to OnStartExit.
        /// </summary>
        public void Reaction( Message message, params object[] parameters ) {
            switch ( message ) {
                case Message.NetMessageReceive:
                    var netEvent = parameters.Get<NetEvent>(0);
                    switch (netEvent) {
                        case NetEvent.GamePhase:
                            phase = (GamePhase) parameters.Get<int>(0);
                            // The announcement key is "label_" plus the enum name, so
                            // GamePhase.Game gives "label_Game".
                            StaticType.UI.Reaction(Message.Annoncement, "label_"+phase);

                            switch ( phase ) {
                                case GamePhase.Game:
                                    StaticType.UI.Reaction( Message.Result, false );
                                    break;
                                case GamePhase.WaitingForStart:
                                    break;
                                case GamePhase.Result:
                                    StaticType.UI.Reaction(Message.Result, ResultContext.CalculatedResult, true);
                                    StaticType.Coroutines.Instance<ICoroutines>().StartStaticCoroutine(
                                        this,
                                        Timer(waitTime, OnStartExit));
                                    break;

                            }
                            break;
                        
                        case NetEvent.Timer:
                            // The UI gets the remaining seconds together with the current phase,
                            // so it can tell which countdown is running.
                            StaticType.UI.Reaction(Message.Timer, parameters.Get<int>(0), phase);
                            break;

                        case NetEvent.PlayerDead:
                             OnPlayerDeath(
                                parameters.Get<INetPlayer>(0),
                                parameters.Get<INetPlayer>(1));
                            break;
                        
                        case NetEvent.PlayerInstatiated:
                            OnPlayerLoaded(parameters.Get<INetPlayer>(0));
                            break;

                        case NetEvent.PlayerExit:
                            OnPlayerExit(parameters.Get<int>(0));
                            break;
                    }
                    break;
            }
        }
        #endregion

        #region Events

        public virtual void Start() {
            StaticType.NetEventsDispatcher.AddSubscriber(this);
        }

        public virtual void OnDestroy() {
            StaticType.NetEventsDispatcher.RemoveSubscriber(this);
        }

        /// <summary>
        /// Sets and broadcasts the Game phase, then starts a gameTime countdown to OnEndGame. With
        /// gameTime 60, ticks 59 down to 0 are broadcast before the callback runs.
        /// </summary>
        public virtual void OnStartGame() {
            Debug.LogError("OnStartGame");
            phase = GamePhase.Game;
            StaticType.NetEventsDispatcher.Instance<INetEventsDispatcher>().RaiseEventAll(NetEvent.GamePhase, (int)phase);
            StaticType.Coroutines.Instance<ICoroutines>().StartStaticCoroutine(
                this, 
                Timer(gameTime, OnEndGame));

        }

        /// <summary>
        /// Only broadcasts the Result phase. The exit countdown starts in Reaction when that
        /// GamePhase event arrives.
        /// </summary>
        public virtual void OnEndGame() {
            Debug.LogError("OnEndGame");
            phase = GamePhase.Result;
            StaticType.NetEventsDispatcher.Instance<INetEventsDispatcher>().RaiseEventAll(NetEvent.GamePhase, (int)phase);
        }

        public virtual void OnStartExit() {
            Debug.LogError("OnStartExit");
            StaticType.Connector.Reaction( Message.Disconnect );
        }   

        public virtual void OnStartWaiting() {
            Debug.LogError("OnStartWaiting");
            phase = GamePhase.WaitingForStart;
            StaticType.NetEventsDispatcher.Instance<INetEventsDispatcher>().RaiseEventAll(NetEvent.GamePhase, (int)phase);
            StaticType.Coroutines.Instance<ICoroutines>().StartStaticCoroutine(
                this, 
                Timer(waitTime, OnStartGame));
        }

        /// <summary>
        /// Both players are required. If either is missing, an error is logged and no kill message
        /// is shown. The message is tinted by the performer's team.
        /// </summary>
        public virtual void OnPlayerDeath( INetPlayer player, INetPlayer performer ) {
            if ( player == null ) {
                Debug.LogError("Player is null!");
                return;
            }

            if ( performer == null ) {
                Debug.LogError("Performer is null!");
                return;
            }

            StaticType.UI.Reaction( Message.BattleMessageRequest, player.NickName, performer.NickName, "label_kill", @"/Textures/BattleIcons/AssaultRifle01_Icon", performer.TeamID );
        }

        /// <summary>
        /// Every client records the player and shows a connected message. Only the master goes
        /// further, and it starts the waiting countdown when the count reaches minPlayers while the
        /// phase is still WaitingForMatch. A player loading again with the same view ID replaces
        /// its entry without raising the count.
        /// </summary>
        public virtual void OnPlayerLoaded( INetPlayer player ) {
            if ( player == null ) {
                return;
            }

            players[ player.Sync.ViewID ] = player;

            Debug.LogWarningFormat("OnPlayerLoaded: {0}; {1}/{2}", player.NickName, players.Count, minPlayers);

            StaticType.UI.Reaction( Message.BattleMessageRequest, player.NickName, string.Empty, "label_connected", @"/Textures/BattleIcons/AssaultRifle01_Icon", player.TeamID );

            if ( !StaticType.Connector.Instance<IConnector>().IsMaster ) {
                return;
            }

            if ( players.Count < minPlayers ) {
                return;
            }

            if ( phase != GamePhase.WaitingForMatch ) {
                return;
            }

            OnStartWaiting();
        }

        /// <summary>
        /// Unknown view IDs are ignored. A known player is announced, removed from players, and
        /// also removed from its team's list when that team exists.
        /// </summary>
        public virtual void OnPlayerExit( int viewID ) {
            INetPlayer player = null;
            if ( !players.TryGetValue( viewID, out player ) ) {
                return;
            }

            StaticType.UI.Reaction(Message.BattleMessageRequest, player.NickName, string.Empty, "label_disconnected", @"/Textures/BattleIcons/AssaultRifle01_Icon", player.TeamID );

            players.Remove( viewID );

            TeamNet team = null;
            if ( Teams.TryGetValue( player.TeamID, out team ) ) {
                team.Players.Remove( player );
            }
        }

        /// <summary>
        /// Waits one second per step and broadcasts the remaining seconds after each step, then
        /// calls callback. A time of 3 broadcasts 2, 1 and 0. A time of zero or less calls the
        /// callback on the first step.
        /// </summary>
        private IEnumerator Timer(int time, System.Action callback) {
            while (time > 0) {
                yield return new WaitForSeconds(1);
                time --;
                StaticType.NetEventsDispatcher.Instance<INetEventsDispatcher>().RaiseEventAll(NetEvent.Timer, time);
            }

            if (callback != null) {
                callback();
            }
        }

        #endregion
    }
}
