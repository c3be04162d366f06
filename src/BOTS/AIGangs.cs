/*
 * Drives a gang bot's choice of target. A neutral bot follows a random spawn point. Any other bot
 * scans growing spheres around itself for a rival crowd smaller than its own, falls back to a
 * random neutral collider, and queues a follow action toward what it finds. While a rival crowd is
 * targeted, the bot listens to that crowd's OnChange, and OnChangePlayer drops the chase and
 * queues a new search once the rival is no longer smaller or is dead. The subscription is removed
 * on destroy.
 */
using System;
using UnityEngine;

namespace CyreLor.BOTS
{
    [Serializable]
    public class AIGangs : AI
    {
        #region Fields

        [SerializeField]
        private string targetName;
        [SerializeField]
        private Transform targetTransform;

        private PlayerCrowd playerCrowdTarget;
        private int enemiesMask = -1;
        private int neutralMask = -1;
        /// <summary>
        /// Shared buffer for both overlap queries; OverlapSphereNonAlloc writes at most eight hits
        /// into it, starting at index 0.
        /// </summary>
        private Collider[] colliders = new Collider[8];
        
        [SerializeField]
        private int enemiesFinded = -1;

        #endregion

        /// <summary>
        /// The masks start at -1 so that they are read from the named layers here.
        /// </summary>
        public AIGangs(GameObject gameObject) : base(gameObject)
        {
            if (neutralMask == -1)
            {
                neutralMask = LayerMask.GetMask("Neutral");
            }

            if (enemiesMask == -1)
            {
                enemiesMask = LayerMask.GetMask("ActionSphere");
            }
        }

        #region IAITypeCharacter

        public override bool Search(bool enemy)
        {
            if (Neutral)
            {
                Transform target = GetSpawn();
                if (target != null)
                {
                    AddAction(AIStatus.Calmness, ActionsFactory.CreateFollow(target, this, 5));

                    return true;
                }
            }
            else
            {
                PController sended = null;

                for (int i = 0; i < colliders.Length; i++)
                {
                    colliders[i] = null;
                }
                sended = enemy ? GetEnemy() : GetNeutral();
                // When no smaller rival is found, the search falls back to neutrals. findEnemy is
                // then set from the updated flag, so it ends up true after a fallback and false
                // only when a rival was found.
                if (sended == null && enemy)
                {
                    enemy = false;
                    Array.Clear(colliders, 0, colliders.Length);
                    sended = GetNeutral();
                }
                findEnemy = !enemy;

                if (sended != null)
                {
                    targetTransform = sended.Transform;
                    targetName = sended.name;
                    AddAction(AIStatus.Calmness, ActionsFactory.CreateFollow(sended, this, Neutral ? 5 : 13));
                    return true;
                }

            }

            return base.Search(enemy);
        }
        #endregion

        #region Functions

        private Transform GetSpawn()
        {
            return Spawns.RandomElement();
        }

        private PController GetNeutral()
        {

            // The radius grows by 20 each pass, from 20 up to 380 over 19 passes, and the first
            // pass with any hit wins. A random one of the counted hits is picked, and Random.Range
            // leaves out its upper bound.
            for (int step = 1; step < 20; step += 1)
            {
                Physics.OverlapSphereNonAlloc(transform.position, step * 20f, colliders, neutralMask);
                AttackDistance = 7;
                int index = 0;
                foreach (var enemy in colliders)
                {
                    if (enemy == null)
                        continue;
                    index++;
                }
                if (index == 0)
                    continue;

                return colliders[UnityEngine.Random.Range(0, index)].GetComponent<PController>();
            }
            return null;
        }

        private PController GetEnemy()
        {
            // Radii run 30, 60 up to 270. A candidate is skipped when its collider has no
            // ColliderInfo parent, belongs to a non-main AI or to this bot, or its crowd is this
            // bot's own or dead. The first remaining crowd with fewer members than this bot's is
            // returned, with AttackDistance set to 0.
            for (int step = 1; step < 10; step += 1)
            {
                enemiesFinded = Physics.OverlapSphereNonAlloc(transform.position, step * 30f, colliders, enemiesMask);
            
                foreach (Collider collider in colliders)
                {
                    if (collider == null)
                        continue;

                    ColliderInfo info = collider.GetComponentInParent<ColliderInfo>();

                    if (info == null)
                        continue;

                    AI ai = info.AI;
                    if(ai != null && !ai.Main)
                        continue;

                    if (ai == this)
                        continue;
                    // The previous crowd is unsubscribed before each candidate is checked, and a
                    // larger living crowd stays subscribed. So OnChangePlayer can still fire for
                    // the last crowd examined even when null is returned.
                    if (playerCrowdTarget != null)
                    {
                        playerCrowdTarget.OnChange -= OnChangePlayer;
                    }
                    PlayerCrowd target = info.Player;
                    if (target == Player || target.IsDead)
                        continue;
                    playerCrowdTarget = target;
                    if (!playerCrowdTarget.IsDead)
                    {
                        playerCrowdTarget.OnChange += OnChangePlayer;
                        if (playerCrowdTarget.Count < Player.Count)
                        {
                            AttackDistance = 0;
                            return info.PController;
                        }
                    }
                }
            }
            return null;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (playerCrowdTarget != null)
            {
                playerCrowdTarget.OnChange -= OnChangePlayer;
            }
        }

        private void OnChangePlayer()
        {
            if (playerCrowdTarget == null)
                return;
            // Example: a rival crowd of 4 against this bot's 5 keeps the chase. When it grows to
            // 5, the bot clears its actions and queues a neutral search, passing 0.01 to
            // CreateSearch.
            if (playerCrowdTarget.Count >= Player.Count || playerCrowdTarget.IsDead)
            {
                playerCrowdTarget.OnChange -= OnChangePlayer;
                ClearActions();
                AddAction(AIStatus.Calmness, ActionsFactory.CreateSearch(false, 0.01f, this));
            }
        }
        #endregion
    }
}
