/*
 * A named statistic with a display suffix chosen by its parameter. Accuracy is stored as a
 * fraction and shown as a percentage.
 */
using System;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class StatisticItem
    {
        [SerializeField] private string name = "Item 0";

        [SerializeField] private float value;

        [SerializeField] private StatisticParameter parameter = StatisticParameter.None;

        public string Postfix
        {
            get
            {
                string postfix = string.Empty;


                switch(parameter)
                {
                    case StatisticParameter.Accuracy:
                        postfix = "%";
                        break;

                    case StatisticParameter.Credits:
                        postfix = "$";
                        break;

                    default:
                        break;
                }

              

                return postfix;
            }
        }

        public StatisticParameter Parameter
        {
            get
            {
                return parameter;
            }
        }
        public float Value
        {
            get
            {
                // The setter stores the raw fraction while the getter scales accuracy by 100.
                // Setting 0.42 reads back as 42, so feeding a read value back in scales it twice.
                return (parameter == StatisticParameter.Accuracy) ? value * 100 : value;
            }
            set
            {
                this.value = value;
            }
        }


        public StatisticItem()
        {
        }

        public StatisticItem(StatisticParameter parameter, float value)
        {
            // The display name comes from the parameter's enum name.
            this.name = parameter.ToString();
            this.parameter = parameter;
            this.value = value;
        }
    }
}
