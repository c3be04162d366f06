/*
 * Runs the crowd game mode: it builds the player's lobby gang from the selected unit, turns that
 * gang into a controlled leader plus bots for a timed round, and tears it down on return to the
 * hangar. Reaction is the entry point for every message, and ProfileLoaded must come first because
 * it resolves the profile values and subscribes UpdateUnit to unit and bonus-follower changes,
 * which later messages rely on. SetCurrent fills currentGameObjects with the leader at index 0 and
 * followers after it, and StartBattle, the page handlers and DestroyCurrent all depend on that
 * layout. A round runs Timer and CreateGifts as coroutines, and Timer closes it by ranking the
 * players registered through AddPlayer and RemovePlayer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Holds one lobby gang at a time, and that instance state is shared between the message
    /// handlers and the coroutines started here.
    /// </summary>
    public class GameManagerCrowd : GameManager
    {
        [SerializeField]
        private Transform unitRoot;
        /// <summary>
        /// Radius of the recruiting sphere that PrepareToBattle gives to every unit whose team is
        /// not -1.
        /// </summary>
        [SerializeField]
        private float actionRadius = 8f;
        /// <summary>
        /// Team materials indexed by team number; GetMaterial falls back to element 0 for negative
        /// or out-of-range teams, so the array needs at least one entry.
        /// </summary>
        [SerializeField]
        private Material[] materials;
        /// <summary>
        /// Round length in seconds, counted down by Timer one tick per second.
        /// </summary>
        [SerializeField]
        private int timer = 120;
        /// <summary>
        /// Copied to the controller's CanStop only for units whose team is not -1.
        /// </summary>
        [SerializeField]
        private bool canStop;
        /// <summary>
        /// Sampled once per round in CreateGifts, and the sampled value is truncated to an int, so
        /// 5.9 gives 5 gifts.
        /// </summary>
        [SerializeField]
        private Clamper giftsCount = new Clamper(3f, 8f, 8f);
 
        /// <summary>
        /// Ids of long counters; a counter still below 100 makes its entry eligible for a gift in
        /// CreateGifts.
        /// </summary>
        [SerializeField]
        private List<string> dataLongsUnitsUnlock;
        /// <summary>
        /// Leader at index 0, followers after it; the loops that show or hide models start at 1 so
        /// the leader always stays visible.
        /// </summary>
        [SerializeField]
        private List<GameObject> currentGameObjects = new List<GameObject>();
        /// <summary>
        /// Indexed by team in GetEffect.
        /// </summary>
        [SerializeField, ATTRIBUTES.EffectSelector]
        private int[] effects;
        /// <summary>
        /// Timer plays index 3 for the 60, 30 and 10 second warnings and indexes 0 to 2 for the
        /// last three seconds, using the last entry when the array is shorter.
        /// </summary>
        [SerializeField, SoundMixerSelector]
        private int[] timeSounds;
        [SerializeField]
        private string dataOfferPurchaseId = "zalrarel.citygangs.offers.ironman";
        [SerializeField]
        private string dataResourceResultCloseCountId = "resources.resultCloseCount";
        [SerializeField]
        private string dataLongAdsOnEndBattleId = "longs.adsonendbattle";
        [SerializeField]
        private string dataPurchaseRemoveAdsId = "zalrarel.citygangs.removeads";
        /// <summary>
        /// Paid through when the hangar-return counter reaches a multiple of the ads interval;
        /// OnPayAds receives the callback.
        /// </summary>
        [SerializeField]
        private ReferencePriceAds priceBattleCompleteAds;
        /// <summary>
        /// Id of the counter that stores the day of year on which the ad-free offer page was last
        /// shown.
        /// </summary>
        [SerializeField]
        private string getFreeADSDateTimeId = "zalrarel.citygangs.removeadsDate";
        [SerializeField]
        private string dataWinDailyId = "longs.wins.daily";

        private DataLong dataWinsDaily;
        /// <summary>
        /// Unit data of the gang built by SetCurrent; EndGame clears it so the next SetCurrent
        /// rebuilds even for the same unit.
        /// </summary>
        private DataUnitCrowd current;
        private DataUnitsCrowd dataUnits;
        /// <summary>
        /// Kept so that a new round can stop the previous timer and gift spawner before starting
        /// new ones.
        /// </summary>
        private Coroutine timerCoroutine, giftsCoroutine;
        private DataLong dataSession;
        /// <summary>
        /// Gifts spawned in the current round; created on first use and destroyed and cleared when
        /// the base page opens.
        /// </summary>
        private List<UnitGift> gifts;
        private DataLong dataDaily;
        private DataPurchase dataOfferPurchase;
        private DataLong dataPeoples;
        private DataLong dataPeoplesBonus;
        private DataResource dataTimeDaily;
        private DataResource dataResourceResultCloseCount;
        private DataLong dataLongAdsOnEndBattle;
        private DataLong lastADSShowDate;

        protected IAIDispacther aiDispacther;
        /// <summary>
        /// Resolved on first read and cached in aiDispacther; StartBattle is its only reader here.
        /// </summary>
        protected IAIDispacther AIDispacther
        {
            get
            {
                if (aiDispacther == null)
                {
                    aiDispacther = Instance<IAIDispacther>(StaticType.AIDispatcher);
                }

                return aiDispacther;
            }
        }

        /// <summary>
        /// Handles the mode's messages in the switch, then passes every message on to the base
        /// class as well.
        /// </summary>
        public override void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.ProfileLoaded:
                    {
                        // ProfileLoaded resolves every profile-backed field; the other cases
                        // dereference these fields, so they assume this message arrived earlier.
                        lastADSShowDate = GetData<DataLong>(ReferenceType.Longs, getFreeADSDateTimeId);
                        dataUnits = GetDatas<DataUnitsCrowd>(ReferenceType.Units);
                        // Any change to the unit collection or to the bonus followers rebuilds the
                        // lobby gang through UpdateUnit.
                        dataUnits.OnChangedCollection += UpdateUnit;
                        dataSession = GetData<DataLong>(ReferenceType.Longs, "longs.sessions");
                        dataSession.OnChangedItem += UpdateSessions;
                        dataPeoples = GetData<DataLong>(ReferenceType.Longs, "longs.peoples");
                        dataPeoplesBonus = GetData<DataLong>(ReferenceType.Longs, "longs.peoples.bonus");
                        dataPeoplesBonus.OnChangedItem += UpdateUnit;
                        dataOfferPurchase = GetData<DataPurchase>(ReferenceType.Purchases, dataOfferPurchaseId);
                        dataOfferPurchase.OnChangedItem += OnChangeOffer;

                        dataResourceResultCloseCount = GetData<DataResource>(ReferenceType.Resources, dataResourceResultCloseCountId);
                        dataLongAdsOnEndBattle = GetData<DataLong>(ReferenceType.Longs, dataLongAdsOnEndBattleId);
                        dataWinsDaily = GetData<DataLong>(ReferenceType.Longs, dataWinDailyId);
                        

                        // Called once here so that an offer already owned at load time sets the
                        // bonus, not only a purchase made later.
                        OnChangeOffer();

                        // Runs after dataWinsDaily is resolved because CheckDaily may reset it.
                        CheckDaily();
                    }

                    break;
                case Message.ItemClick:
                    {
                        var dataUnit = parameters.Get<DataUnitCrowd>(0);
                        SetCurrent(dataUnit);

                    }
                    break;
                case Message.SetPage:
                    {
                        var page = parameters.Get<Page>(0);
                        switch (page)
                        {
                            // In the shop only the leader stays visible, and every follower's
                            // model is hidden.
                            case Page.Shop:

                                for (int i = 1; i < currentGameObjects.Count; i++)
                                {
                                    currentGameObjects[i].GetComponent<ColliderInfo>().Model.SetActive(false);
                                }

                                break;
                            case Page.Base:
                                {
                                    // Each unit that is available to the payer but not yet shown
                                    // queues a congratulation page, is marked shown so it fires
                                    // once, and is reported with a purchase reason when its
                                    // purchase count is positive and a quest reason otherwise.
                                    foreach (DataUnitCrowd item in dataUnits.Items)
                                    {
                                        if (item.Show == false && item.Available(Payer))
                                        {
                                            Instance<IEventsQueue>(StaticType.EventsQueue).AddToQueue(StaticType.UI, Message.RequestPage, true, Page.Congratulation, item);
                                            item.SetShow(true);

                                            var eparams = new Dictionary<string, object>();
                                            eparams["skin_name"] = item.ReferenceId;
                                            eparams["unlock_reason"] = item.DataPurchase != null && item.DataPurchase.Count > 0 ? "purchase" : "quest";
                                            Analitycs.SendEvent("skin_unlock", eparams);
                                        }
                                    }

                                    // Rebuilds the gang for the selected unit, or keeps it when
                                    // SetCurrent finds nothing changed.
                                    SetCurrent(dataUnits.Current);

                                    // Gifts left over from the finished round are destroyed before
                                    // the lobby is used again.
                                    if (gifts != null)
                                    {
                                        foreach (var gift in gifts)
                                        {
                                            Destroy(gift.gameObject);

                                        }

                                        gifts.Clear();
                                    }

                                    // Shows again the followers that the shop page hid.
                                    for (int i = 1; i < currentGameObjects.Count; i++)
                                    {
                                        currentGameObjects[i].GetComponent<ColliderInfo>().Model.SetActive(true);
                                    }
                                }
                                break;
                            // The Respawn and Result pages and the Result phase all close the
                            // round through EndGame, and each call only clears the bonus, current
                            // and the timer.
                            case Page.Respawn:
                                EndGame();
                                break;
                            case Page.Result:
                                EndGame();
                                break;
                        }
                    }
                    break;
                case Message.GamePhase:
                    {
                        var phase = parameters.Get<GamePhase>(0);

                        switch (phase)
                        {
                            case GamePhase.Result:
                                EndGame();
                                break;
                        }
                    }
                    break;
                case Message.ToBattle:

                    // dataSession is watched by UpdateSessions, so this count of started battles
                    // also drives the offer sale check.
                    dataSession.Increment(1);

                    ToBattle();
                    break;
                case Message.ToHangar:

                    // Only a false first parameter leads to the ad check; with true the battle
                    // gang is just destroyed.
                    if (parameters.Get<bool>(0) == false)
                    {
                        ShowADS();
                    }

                    // Empties currentGameObjects, so the next Base page makes SetCurrent build a
                    // fresh gang.
                    DestroyCurrent();
                    break;
                default:
                    break;
            }

            // After the switch, so on ProfileLoaded this game's own daily check (which also resets
            // the daily wins) sees the day before the base check stores it.
            base.Reaction(message, parameters);
        }
        protected override void Awake()
        {
            base.Awake();
        }
        /// <summary>
        /// Counts each hangar return without an ad-removal purchase or the offer, and pays for an
        /// ad only on multiples of the interval: with an interval of 3, the 3rd, 6th and 9th
        /// returns.
        /// </summary>
        private void ShowADS()
        {
            var dataPurchseOnRemoveAds = GetData<DataPurchase>(ReferenceType.Purchases, dataPurchaseRemoveAdsId);
            //Если включена платная подписка - рекламу не показываем
            if (dataPurchseOnRemoveAds.Count > 0 || dataOfferPurchase.Count > 0)
                return;

            dataResourceResultCloseCount.Increment(1);
            if (dataResourceResultCloseCount.Value % dataLongAdsOnEndBattle.Value == 0)
            {
                priceBattleCompleteAds.Pay(Payer, OnPayAds);
            }
        }

        /// <summary>
        /// Shows the ad-free offer page at most once per day of year, by comparing with and then
        /// storing today's DayOfYear.
        /// </summary>
        private void OnPayAds(bool result)
        {

            if(DateTime.Now.DayOfYear == lastADSShowDate.Value)
            {
                return;
            }

            lastADSShowDate.Set(DateTime.Now.DayOfYear);
            Reaction(StaticType.UI, Message.RequestPage, Page.GetADSFree);
        }

        /// <summary>
        /// Owning the offer fixes the bonus followers at 10; without it the bonus is not touched
        /// here, and EndGame clears it after each round.
        /// </summary>
        private void OnChangeOffer()
        {
            if (dataOfferPurchase.Count > 0)
                dataPeoplesBonus.Set(10);
        }
        private void UpdateSessions()
        {
            //Если сессий больше пяти и первый оффер не куплен, то обновляем
            if (dataSession.Value > 5 && dataOfferPurchase.Reference.SaleRequirement.DataResource.Value == 0)
                dataOfferPurchase.Reference.SaleRequirement.Update(Payer);
        }

        private void EndGame()
        {
            // Without the offer, bonus followers last only one round. The round's gang stays until
            // the hangar, so this change does not rebuild the lobby gang.
            if (dataOfferPurchase.Count <= 0)
            {
                dataPeoplesBonus.OnChangedItem -= UpdateUnit;
                dataPeoplesBonus.Set(0);
                dataPeoplesBonus.OnChangedItem += UpdateUnit;
            }

            // A null current makes the next SetCurrent skip its early return and rebuild the gang.
            current = null;

            // Stops the countdown so that Timer cannot later raise its own result for a round that
            // has already ended.
            if (timerCoroutine != null)
            {
                StopCoroutine(timerCoroutine);
            }
        }

        /// <summary>
        /// Keeps a streak of consecutive days from the seconds elapsed since the stored time: under
        /// 86400 nothing changes, 86400 to 172800 advances the streak and resets daily wins, and
        /// more restarts it at 1; 30 hours gives the advance, 50 hours the restart.
        /// </summary>
        private void CheckDaily()
        {
            dataDaily = GetData<DataLong>(ReferenceType.Longs, "longs.daily");
            dataTimeDaily = GetData<DataResource>(ReferenceType.Resources, "resources.time.daily");

            // A zero stored time counts as no earlier visit and starts the streak at 1.
            if (dataTimeDaily.Value == 0d)
                dataDaily.Set(1);
            else
            {

                var result = CurrentTime() - dataTimeDaily.Value;
                if (result < 86400d)
                {
                    return;
                }
                else if (result >= 86400d && result <= 172800d)
                {
                    dataTimeDaily.Set(CurrentTime());
                    dataDaily.Increment(1);
                    dataWinsDaily.Set(0);
                }
                else if (result > 172800d)
                {
                    dataTimeDaily.Set(CurrentTime());
                    dataDaily.Set(1);
                    dataWinsDaily.Set(0);
                }
            }
        }
        /// <summary>
        /// Destroys every object of the gang, leader included, and empties the list.
        /// </summary>
        private void DestroyCurrent()
        {
            foreach (var item in currentGameObjects)
            {
                Destroy(item);
            }

            currentGameObjects.Clear();
        }
        /// <summary>
        /// Spawns gifts only when at least one listed counter is below 100, one gift per frame at a
        /// respawn point, each tied to a counter picked by weighted random choice.
        /// </summary>
        private IEnumerator CreateGifts()
        {
            var dataLongs = GetDatas<DataLongs>(ReferenceType.Longs);

            var giftsDatas = new List<DataLong>();
            foreach (var longId in dataLongsUnitsUnlock)
            {
                var item = dataLongs.GetItem<DataLong>(longId);
                if (item.Value >= 100)
                    continue;

                giftsDatas.Add(item);
            }

            if (giftsDatas.Count > 0)
            {
                // The cast truncates, so the count can be one below the sampled value.
                var count = (int)giftsCount.RandomValue();

                for (int i = 0; i < count; i++)
                {
                    if (gifts == null)
                        gifts = new List<UnitGift>();

                    var gift = Instantiate(ResourcesLoader.Load<UnitGift>("Prefabs/Gifts/unit_gift"));
                    gift.Init(giftsDatas.RandomWeightElement());
                    gift.transform.position = Instance<IRespawnController>(StaticType.RespawnController).GetPoint().position;
                    gifts.Add(gift);

                    yield return null;
                }
            }
        }

        /// <summary>
        /// Also stops the countdown, so a unit or bonus change during a round halts the timer.
        /// </summary>
        private void UpdateUnit()
        {
            SetCurrent(dataUnits.Current);

            if (timerCoroutine != null)
            {
                StopCoroutine(timerCoroutine);
            }
        }
        /// <summary>
        /// Removes the handlers added on ProfileLoaded; the null checks cover an object destroyed
        /// before the profile loaded.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            RemoveSubscriber(StaticType.UI, this);

            if (dataUnits != null)
                dataUnits.OnChangedCollection -= UpdateUnit;

            if (dataPeoplesBonus != null)
                dataPeoplesBonus.OnChangedItem -= UpdateUnit;
        }

        /// <summary>
        /// Sends the remaining seconds to the UI every tick; with 120 seconds it warns at 60 in
        /// white, at 30 and 10 in yellow, and at 3, 2 and 1 in red with a sound each second. At
        /// zero it announces the Result phase, then ranks the players and requests the Result page
        /// with them.
        /// </summary>
        private IEnumerator Timer(int time)
        {
            while (time > 0)
            {
                yield return new WaitForSeconds(1f);
                time--;

                if (timeSounds.Length > 0)
                {
                    if (time == 60 || time == 30 || time == 10)
                    {
                        Instance<ISounds>(StaticType.Sounds).Play(timeSounds.Length >= 4 ? timeSounds[3] : timeSounds[timeSounds.Length - 1]);
                        UI.Reaction(Message.SetPage, Page.TimeInformer, time + "\n" + "label_sec".Translate(), (time <= 30 ? Color.yellow : Color.white));
                    }

                    if (time <= 3 && time >= 1)
                    {
                        // Second n plays timeSounds[n - 1], so at 2 seconds left it plays
                        // timeSounds[1]; an array shorter than n reuses its last entry.
                        Instance<ISounds>(StaticType.Sounds).Play(timeSounds.Length >= time ? timeSounds[time - 1] : timeSounds[timeSounds.Length - 1]);
                        UI.Reaction(Message.SetPage, Page.TimeInformer, time + "\n" + "label_sec".Translate(), Color.red);
                    }
                }

                UI.Reaction(Message.Timer, time);
            }

            UI.Reaction(Message.GamePhase, GamePhase.Result);

            PlayerCrowd top = null;
            // This overload also writes each player's Position and calls Final on every player
            // before the list goes to the Result page.
            var players = GetPlayers(out top);

            UI.Reaction(Message.RequestPage, Page.Result, players);
        }
        /// <summary>
        /// Filled by AddPlayer and RemovePlayer and sorted in place by GetPlayers, so its order
        /// changes on every ranking call.
        /// </summary>
        private List<PlayerCrowd> players = new List<PlayerCrowd>();
        public override void AddPlayer(GameObject player)
        {
            players.Add(player.GetComponent<PlayerCrowd>());
        }

        public override void RemovePlayer(GameObject player)
        {
            players.Remove(player.GetComponent<PlayerCrowd>());
        }

        /// <summary>
        /// Negative teams, and teams not below materials.Length, get effects[0].
        /// </summary>
        public override int GetEffect(int team)
        {
            if (team < 0)
            {
                return effects[0];
            }

            if (materials.Length > team)
            {
                return effects[team];
            }

            return effects[0];
        }

        /// <summary>
        /// Returns the zero-based place after sorting, or -1 from IndexOf when the player is not in
        /// the list.
        /// </summary>
        public override int GetPosition(IPlayer player)
        {
            return GetPlayers().IndexOf((PlayerCrowd)player);
        }
        /// <summary>
        /// Orders living players by Count, highest first, and puts dead players last, equal among
        /// themselves; living counts 5 and 12 plus one dead player sort as 12, 5, dead.
        /// </summary>
        List<PlayerCrowd> GetPlayers()
        {
            players.Sort((PlayerCrowd one, PlayerCrowd two) =>
            {
                if (one.IsDead == true)
                {
                    return two.IsDead ? 0 : 1;
                }

                if (two.IsDead == true)
                {
                    return -1;
                }

                return two.Count.CompareTo(one.Count);
            });

            return players;
        }

        /// <summary>
        /// Positions are 1-based in sorted order; top is the highest Count among all players, dead
        /// ones included, and on ties it stays with the earliest in the list.
        /// </summary>
        List<PlayerCrowd> GetPlayers(out PlayerCrowd top)
        {
            var players = GetPlayers();

            top = null;

            for (int i = 0; i < players.Count; i++)
            {
                var p = players[i];
                p.Position = i + 1;
                if (top == null || top.Count < p.Count)
                {
                    top = p;
                }

                p.Final(true);
            }

            return players;
        }

        private void SetCurrent(DataUnitCrowd dataUnit)
        {
            // Skips the rebuild when the same unit is already shown with the full size of leader
            // plus followers; 5 people and a bonus of 10 give 16 objects.
            if (currentGameObjects.Count > 0 && currentGameObjects.Count == (dataPeoples.Value + dataPeoplesBonus.Value + 1) && current == dataUnit)
            {
                return;
            }

            var position = Vector3.zero;
            // When rebuilding, the new gang starts at the old leader's position unless current was
            // cleared, in which case it uses respawn point 0.
            if (currentGameObjects.Count > 0)
            {
                if (current != null)
                {
                    position = currentGameObjects[0].transform.position;
                }

                foreach (var item in currentGameObjects)
                {
                    Destroy(item);
                }

                currentGameObjects.Clear();
            }
            // A leader standing exactly at the origin also falls back to respawn point 0.
            if (position == Vector3.zero)
            {
                var transform = Instance<IRespawnController>(StaticType.RespawnController).GetPoint(0);
                if (transform != null)
                    position = transform.position;
            }

            current = dataUnit;

            // A null dataUnit leaves the gang empty.
            if (current != null)
            {
                var colliderInfo = InstantiateUnit(current);
                var root = colliderInfo.gameObject;
                if (root == null)
                {
                    Debug.LogErrorFormat(this, "Prefab '{0}' was not found!", current.Reference.Prefab);
                    return;
                }

                root.transform.position = position;
                colliderInfo.Model.transform.position = position;

                // The camera follows the leader's model.
                Instance<IMainCamera>(StaticType.MainCamera).SetTarget(colliderInfo.Model.transform);

                // Followers stand in rows of c units behind the leader, spaced by offset both back
                // and sideways.
                var c = 6;
                var offset = 2f;

                currentGameObjects.Add(root);
                for (int i = 0; i < (dataPeoples.Value + dataPeoplesBonus.Value); i++)
                {
                    colliderInfo = InstantiateUnit(current);
                    int index = i / c;
                    var r = i % c;
                    // Follower 8 gets row 1 and column 2: it stands 4 units back and (2 - 3 + 0.5)
                    // * 2 = -1 along the leader's right; with 6 columns the half-step centers them
                    // at -5 to 5.
                    var pos = position - root.transform.forward * (1 + index) * offset + root.transform.right * ((r - c / 2f + (c % 2 == 0 ? 0.5f : 0)) * offset);
                    // Keeps every follower at the leader's height.
                    pos.y = position.y;
                    colliderInfo.gameObject.transform.position = pos;
                    colliderInfo.Model.transform.position = pos;
                    currentGameObjects.Add(colliderInfo.gameObject);
                }

                // Followers built while the shop page is open start hidden, as the shop case would
                // hide them.
                for (int i = 1; i < currentGameObjects.Count; i++)
                {
                    currentGameObjects[i].GetComponent<ColliderInfo>().Model.SetActive(UI.CurrentPage != Page.Shop);
                }


            }
        }
        /// <summary>
        /// Loads the unit's prefab, names the instance by its reference id, and gives neutral units
        /// material 0 and all others their own material.
        /// </summary>
        private ColliderInfo InstantiateUnit(DataUnitCrowd dataUnit)
        {
            var colliderInfo = Instantiate(ResourcesLoader.Load<ColliderInfo>(dataUnit.Reference.Prefab));
            colliderInfo.name = dataUnit.ReferenceId;
            colliderInfo.Customizer.SetData(dataUnit, dataUnit.Reference.IsNeutral ? GetMaterial(0) : dataUnit.Reference.Material);
            return colliderInfo;
        }
        public void ToBattle()
        {
            StartCoroutine(StartBattle());
        }

        /// <summary>
        /// Needs a built gang, because it reads the leader at index 0 and current. The leader
        /// becomes the controlled player of team 0 with an action sphere; after one more frame its
        /// Recruiter is initialised, and each follower becomes a team -1 bot handed to that
        /// Recruiter.
        /// </summary>
        private IEnumerator StartBattle()
        {
            Reaction(StaticType.UI, Message.RequestPage, Page.Battle);

            yield return null;

            PrepareToBattle(currentGameObjects[0], current.ReferenceId, true, 0);

            yield return null;

            currentGameObjects[0].GetComponentInChildren<Recruiter>().Init();

            for (int i = 1; i < currentGameObjects.Count; i++)
            {
                var colliderInfo = currentGameObjects[i].GetComponent<ColliderInfo>();
                AIDispacther.SetBot(colliderInfo, -1, this.current);
                
                currentGameObjects[0].GetComponentInChildren<Recruiter>().SetMine(colliderInfo, false);
            }

            // Stops any previous timer and gift spawner so only one of each runs per round.
            if (timerCoroutine != null)
                StopCoroutine(timerCoroutine);
            timerCoroutine = StartCoroutine(Timer(timer));

            if(giftsCoroutine != null)
                StopCoroutine(giftsCoroutine);
            giftsCoroutine = StartCoroutine(CreateGifts());

            Reaction(StaticType.UI, Message.GamePhase, GamePhase.Game);

            yield break;
        }

        /// <summary>
        /// Team -1 is neutral: no action sphere, no PlayerCrowd and no CanStop, with both body and
        /// attack sphere on the Neutral layer. Any other team puts the body on Player and the
        /// attack sphere on the team's own Player_ layer.
        /// </summary>
        public override IUnitController PrepareToBattle(GameObject go, string dataUnitId, bool isMe, int team)
        {
            var link = go.AddComponent<SingleNetPlayer>();
            link.TeamID = team;

            var pController = go.AddComponent<TopDownPController>();
            pController.IsMine = isMe;
            pController.SetControlled(isMe);

            if (team != -1)
                pController.CanStop = canStop;

            var colliderInfo = go.GetComponent<ColliderInfo>();

            if (team != -1)
            {
                SetActionSphere(go, dataUnitId, team, actionRadius);
                pController.Rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
                var player = go.GetOrAdd<PlayerCrowd>();
                colliderInfo.Player = player;
            }

            // Every unit gets an attack trigger of radius 2.
            colliderInfo.Attacker = SetAttackSphere(go, team, 2f);
            colliderInfo.Collider = colliderInfo.Attacker.GetComponent<Collider>();
            colliderInfo.PController = pController;
            colliderInfo.SettingsContainer = go.GetComponent<SettingsContainer>();

            go.layer = LayerMask.NameToLayer(team == -1 ? "Neutral" : "Player");
            colliderInfo.Attacker.gameObject.layer = LayerMask.NameToLayer(team == -1 ? "Neutral" : "Player_" + team);

            colliderInfo.Init();

            return pController;
        }

        /// <summary>
        /// Builds a trigger sphere raised by half its radius; parenting without keeping world
        /// position leaves it at that local offset on the unit.
        /// </summary>
        private Attacker SetAttackSphere(GameObject go, int team, float radius)
        {
            var attackSphere = new GameObject("AttackSphere").transform;
            var collider = attackSphere.gameObject.AddComponent<SphereCollider>();
            collider.radius = radius;
            collider.center = new Vector3(0f, radius / 2, 0f);
            collider.isTrigger = true;
            attackSphere.transform.SetParent(go.transform, false);
            Attacker recruiter = attackSphere.gameObject.AddComponent<Attacker>();
            return recruiter;
        }

        /// <summary>
        /// Reuses a child named ActionSphere of this manager if there is one, otherwise creates it,
        /// then moves it onto go and gives its Recruiter the unit data and the team material.
        /// </summary>
        public override void SetActionSphere(GameObject go, string dataUnitId, int team, float radius)
        {
            var actionSphere = transform.Find("ActionSphere") ?? new GameObject("ActionSphere").transform;
            var collider = actionSphere.gameObject.GetOrAdd<SphereCollider>();
            collider.radius = radius;
            collider.isTrigger = true;
            actionSphere.transform.SetParent(go.transform, false);
            actionSphere.gameObject.layer = LayerMask.NameToLayer("ActionSphere");
            Recruiter recruiter = actionSphere.gameObject.GetOrAdd<Recruiter>();
            recruiter.SetData(GetData<DataUnitCrowd>(ReferenceType.Units, dataUnitId), GetMaterial(team));
            recruiter.Init();
        }

        /// <summary>
        /// Negative teams and teams past the end of the array get materials[0].
        /// </summary>
        public override Material GetMaterial(int team)
        {
            if (team < 0)
            {
                return materials[0];
            }

            if (materials.Length > team)
            {
                return materials[team];
            }

            return materials[0];
        }

        /// <summary>
        /// Removes the controller that PrepareToBattle added.
        /// </summary>
        private void PrepareToBase(GameObject go)
        {
            Destroy(go.GetComponent<TopDownPController>());
        }
    }
}
