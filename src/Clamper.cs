using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// A value with its range: min, current and max. Config data stores it as
    /// {"min", "current", "max"}.
    /// </summary>
    [Serializable]
    public class Clamper
    {
        public float min;
        public float current;
        [SerializeField]
        private float max;

        public Clamper()
        {
        }

        /// <summary>
        /// A full value: 0 to value, at value.
        /// </summary>
        public Clamper(float value) : this(0f, value, value)
        {
        }

        /// <summary>
        /// A full range: min to max, at max.
        /// </summary>
        public Clamper(float min, float max) : this(min, max, max)
        {
        }

        public Clamper(float min, float current, float max)
        {
            this.min = min;
            this.current = current;
            this.max = max;
        }

        public Clamper(Dictionary<string, object> dictionary)
        {
            Deserealize(dictionary);
        }

        public float Max
        {
            get
            {
                return max;
            }
            set
            {
                max = value;
            }
        }

        /// <summary>
        /// Where current lies between min (0) and max (1); 0 for an empty range.
        /// </summary>
        public float Percent
        {
            get
            {
                if (max == min)
                {
                    return 0f;
                }

                return (current - min) / (max - min);
            }
        }

        public bool Peaked => current >= max;

        public bool Minimum => current <= min;

        /// <summary>
        /// The value at k of the range: min at 0, max at 1.
        /// </summary>
        public float GetPercent(float k)
        {
            return min + (max - min) * k;
        }

        public float RandomValue()
        {
            return UnityEngine.Random.Range(min, max);
        }

        public void Plus(float delta)
        {
            current = Mathf.Clamp(current + delta, min, max);
        }

        public void Set(float value)
        {
            current = Mathf.Clamp(value, min, max);
        }

        public void Set(Clamper value)
        {
            min = value.min;
            current = value.current;
            max = value.max;
        }

        /// <summary>
        /// Fills current up to max.
        /// </summary>
        public void Refresh()
        {
            current = max;
        }

        /// <summary>
        /// Drops current down to min.
        /// </summary>
        public void Reset()
        {
            current = min;
        }

        /// <summary>
        /// Adds delta.current percent of max to current: max 200 and delta 10 add 20.
        /// </summary>
        public void AdditionByPercent(Clamper delta)
        {
            current = Mathf.Clamp(current + max * delta.current * 0.01f, min, max);
        }

        public Clamper Clone()
        {
            return new Clamper(min, current, max);
        }

        public Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
                ["min"] = (double)min,
                ["current"] = (double)current,
                ["max"] = (double)max
            };
        }

        /// <summary>
        /// Numbers may come as long or double; a missing key reads as 0.
        /// </summary>
        public void Deserealize(Dictionary<string, object> dictionary)
        {
            if (dictionary == null)
            {
                return;
            }

            min = Read(dictionary, "min");
            current = Read(dictionary, "current");
            max = Read(dictionary, "max");
        }

        private static float Read(Dictionary<string, object> dictionary, string key)
        {
            object value = null;
            if (!dictionary.TryGetValue(key, out value) || value == null)
            {
                return 0f;
            }

            return Convert.ToSingle(value);
        }

        public static Clamper operator +(Clamper one, Clamper two)
        {
            return new Clamper(one.min + two.min, one.current + two.current, one.max + two.max);
        }

        public static Clamper operator -(Clamper one, Clamper two)
        {
            return new Clamper(one.min - two.min, one.current - two.current, one.max - two.max);
        }

        public static Clamper operator *(Clamper one, float value)
        {
            return new Clamper(one.min * value, one.current * value, one.max * value);
        }

        public static Clamper operator /(Clamper one, float value)
        {
            return new Clamper(one.min / value, one.current / value, one.max / value);
        }

        /// <summary>
        /// A Clamper reads as its current value.
        /// </summary>
        public static implicit operator float(Clamper value)
        {
            return value.current;
        }

        public override string ToString()
        {
            return current + " [" + min + ", " + max + "]";
        }

        /// <summary>
        /// The current value with the setting's unit, e.g. "50%" for MouseSensitivity.
        /// </summary>
        public string ToString(SettingName setting)
        {
            return current + setting.Suffix();
        }
    }
}
