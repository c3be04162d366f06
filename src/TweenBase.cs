/*
 * Serializable tween settings that are edited in the Inspector and started from code. TweenBase
 * holds the shared mode, target transform, time, delay and cycle count, and reports whether the
 * tween is enabled. TweenScale and TweenPosition pass those settings, with their own start and
 * target values, to the Transform.Tween extension. Each subclass's Start calls the base first and
 * gives up when the tween is not in use. Every started tween reports back through
 * OnEndTweenMethod, which forwards to OnEndTween.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor
{
    [Serializable]
    public class TweenScale : TweenBase
    {
        [Header("Установить стартовый скейл")]
        [SerializeField] private bool setOnStart;

        [Space]
        [SerializeField] private string id = string.Empty;
        /// <summary>
        /// Shared by every TweenScale instance. Only instances left with an empty id get one from
        /// it, so the first two such instances get 0 and 1. The id is used only in the
        /// null-transform error message.
        /// </summary>
        static private int idCounter = 0;

        [Space]
        [SerializeField] private Vector3 startValue = Vector3.one;
        [SerializeField] private Vector3 targetValue = new Vector3(1.1f, 1.1f, 1.1f);

        public override bool Start()
        {
            var baseStart = base.Start();
            if (baseStart == false)
            {
                return false;
            }

            if (id == string.Empty)
            {
                id = idCounter.ToString();
                idCounter++;
            }

            if (Transform == null)
            {
                Debug.LogError("Transform is null! Id Script is " + id);
                return false;
            }

            // setOnStart applies startValue at once, before any delay passes. Without it, the old
            // scale stays until the delay ends and the first tween frame writes.
            if (setOnStart)
            {
                Transform.localScale = startValue;
            }

            // Passing OnEndTweenMethod means OnEndTween fires after each cycle. If the transform
            // already has a running tween, this call is dropped but Start still returns true.
            Transform.Tween(OnEndTweenMethod, TweenParameter.Scale, startValue, targetValue, Time, Delay, Mode, Cycles);

            return true;
        }
    }

    [Serializable]
    public class TweenPosition : TweenBase
    {
        [SerializeField] private Vector3 startValue = Vector3.one;
        [SerializeField] private Vector3 targetValue = new Vector3(1.1f, 1.1f, 1.1f);

        public override bool Start()
        {
            var baseStart = base.Start();
            if (baseStart == false)
            {
                return false;
            }

            Transform.Tween(OnEndTweenMethod, TweenParameter.Position, startValue, targetValue, Time, Delay, Mode, Cycles);

            return true;
        }
    }

    [Serializable]
    public class TweenBase
    {
        public Action OnEndTween { get; set; }

        [Header("Используется ли этот твин")]
        [SerializeField] private bool use = false;
        public bool Use => use;

        [Header("Режим")]
        [SerializeField] private TweenMode mode;
        protected TweenMode Mode => mode;

        [Header("Ссылка на объект")]
        [SerializeField] private Transform transform = null;
        protected Transform Transform => transform;

        [Header("Время выполнения")]
        [SerializeField] private float time = 0.05f;
        protected float Time => time;

       
        [Header("Задержка перед выполненением")]
        [SerializeField] private float delay = -1;
        protected float Delay => delay;

        [Header("Количество циклов, -1 для бесконечного")]
        [SerializeField] private int cycles = 1;
        protected int Cycles => cycles;

        /// <summary>
        /// Returns only the use flag. Subclasses treat false as "do not start".
        /// </summary>
        public virtual bool Start()
        {
            return use;
        }

        /// <summary>
        /// Stops whatever tween TweenAnimation is running on this transform, including one started
        /// elsewhere, since it keeps only one per transform.
        /// </summary>
        public virtual void Stop()
        {
            Transform.StopAllTweens();
        }

        public void OnEndTweenMethod()
        {
            if (OnEndTween != null)
            {
                OnEndTween();
            }
        }
    }

    [Serializable]
    public class TweenColor : TweenBase
    {
        [SerializeField] private Image image;
        [SerializeField] private Color startValue = Color.white;
        [SerializeField] private Color endValue = Color.white;

        public override bool Start()
        {
            var baseStart = base.Start();
            if (baseStart == false)
            {
                return false;
            }

            return true;
        }
    }
}
