/*
 * Builds bot AI actions. CreateAction routes through the static instance set in Awake, so it
 * returns null until a factory object has woken, and a subclass can override Create to change the
 * mapping; the CreateFollow and CreateSearch helpers construct actions directly and need no
 * instance.
 */
using UnityEngine;

namespace CyreLor.BOTS
{
    public class ActionsFactory : MonoBehaviour
    {
        protected static ActionsFactory instance = null;
        private void Awake()
        {
            DontDestroyOnLoad(this);
            // Each Awake overwrites instance, so the last factory to wake serves CreateAction.
            instance = this;
        }

        public static AIActionBase CreateAction(params object[] parameters)
        {
            if (instance == null)
                return null;

            return instance.Create(parameters);
        }

        public static AIActionBase CreateFollow(PController pController, AI ai, float time)
        {
            return new FollowPController(pController, ai, time);
        }

        public static AIActionBase CreateFollow(Transform transform, AI ai, float time)
        {
            return new FollowAction(transform, ai, time);
        }

        public static AIActionBase CreateSearch(bool enemy, float time, AI ai)
        {
            // Arguments are reordered for the SearchAction constructor, which takes time, AI and
            // then the enemy flag.
            return new SearchAction(time, ai, enemy);
        }

        protected virtual AIActionBase Create(params object[] parameters)
        {
            // Every value is fetched through Get with its own type argument and index 0; None and
            // unknown actions yield null.
            var action = parameters.Get<AIAction>(0);
            switch (action)
            {
                case AIAction.None:
                    return null;
                case AIAction.Follow:
                    return new FollowAction(parameters.Get<Transform>(0), parameters.Get<AI>(0), parameters.Get<float>(0));
                case AIAction.Patrol:
                    return new PatrolAction(parameters.Get<Way>(0), parameters.Get<AI>(0), parameters.Get<int>(0), parameters.Get<bool>(0));
                case AIAction.Movement:
                    return new MovementAction(parameters.Get<Vector3>(0), parameters.Get<float>(0), parameters.Get<AI>(0));
                case AIAction.Rest:
                    return new RestAction(parameters.Get<float>(0), parameters.Get<AI>(0));
                case AIAction.Search:
                    return new SearchAction(parameters.Get<float>(0), parameters.Get<AI>(0), parameters.Get<bool>(0));
                default:
                    return null;
            }
        }
    }
}
