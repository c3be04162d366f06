/*
 * Describes one settings option as a ScriptableObject: its type, its group, and a default and a
 * current range, both held in Clamper objects. Load and Save keep the current value in saved data
 * keyed by the option ID through SaveFloat. FillValues sets the range from the option type, and
 * for some types a list of choices. GetValue then returns either the chosen list entry or the
 * clamped number. NewOption sets up an instance from code.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [CreateAssetMenu(menuName = "Entity/OptionItem")]
    public class OptionEntity : ScriptableObject, IOptionEntity
    {
        [SerializeField]
        private int id = -1;
        [SerializeField]
        private string title = string.Empty;
        [SerializeField]
        private string icon = string.Empty;
        [SerializeField]
        private string description = string.Empty;
        [SerializeField]
        private OptionType type = OptionType.None;
        [SerializeField]
        private UIItemType itemType = UIItemType.ItemOption;
        [SerializeField]
        private OptionsGroupType groupType = OptionsGroupType.Empty;
        /// <summary>
        /// Supplies the fallback current value for Load, and the whole range when Load skips saved
        /// data.
        /// </summary>
        [SerializeField]
        private Clamper defaultValue;

        [SerializeField]
        private Clamper value;
        /// <summary>
        /// Starts true and is set to true again by every Value assignment; only callers clear it,
        /// through IsChanged.
        /// </summary>
        private bool isChanged = true;
        /// <summary>
        /// values and saveParameter are not serialized, so they are null on a fresh load until
        /// FillValues, NewOption, Load or Save sets them.
        /// </summary>
        private object[] values;
        private SaveParameter saveParameter;

        public bool IsChanged
        {
            get
            {
                return isChanged;
            }

            set
            {
                isChanged = value;
            }
        }

        public virtual void Load()
        {
            // When the IsFirstLoading key reads nonzero, the saved value keyed by ItemOption and
            // ID is loaded, with defaultValue.current as the fallback. Otherwise value is rebuilt
            // from the defaults and nothing is read.
            if (SaveKey.IsFirstLoading.Get(0) != 0)
            {
                saveParameter = new SaveFloat(SaveKey.ItemOption, ID);
                saveParameter.SetDepth(new SaveFloat(SaveKey.OptionValue, Value.current));
                value.current = saveParameter.Load(defaultValue.current);
            }
            else
            {
                // A new Clamper is built from the default's fields, so later edits to value leave
                // defaultValue untouched.
                value = new Clamper(defaultValue.min, defaultValue.current, defaultValue.Max);
            }

        }

        public virtual void Save()
        {
            // Save rebuilds its parameter on every call and writes value.current under the same
            // keys that Load builds.
            saveParameter = new SaveFloat(SaveKey.ItemOption, ID);
            saveParameter.SetDepth(new SaveFloat(SaveKey.OptionValue, Value.current));
            saveParameter.Value = value.current;
            saveParameter.Save();

        }

        public void FillValues()
        {
            // A missing Value becomes a zero Clamper. Current is then reset to 0 for every type,
            // including types with no case.
            if (Value == null) Value = new Clamper(0, 0, 0);
            Value.current = 0;
            switch (type)
            {
                case OptionType.About:
                    Values = new object[1];
                    Values[0] = "About Text";
                    break;
                case OptionType.BattleSound:
                    Value.Max = 100;
                    Value.min = 0;
                    break;
                case OptionType.Brightness:
                    Value.Max = 100;
                    Value.min = 0;
                    break;
                case OptionType.CommonSound:
                    Value.Max = 100;
                    Value.min = 0;
                    break;
                case OptionType.Contrast:
                    Value.Max = 100;
                    Value.min = 0;
                    break;
                case OptionType.Gamma:
                    Value.Max = 100;
                    Value.min = 0;
                    break;
                case OptionType.Language:
                    // With three available languages, Max becomes 3 and Values holds their names
                    // at indexes 0 to 2, because the loop stops before Max.
                    List<SystemLanguage> availableLanguages = ExtensionsBase.Instance<ILocalization>(StaticType.Localization).GetAvailableLanguages();
                    Value.Max = availableLanguages.Count;
                    Value.min = 0;
                    Value.current = 0;

                    Values = new object[(int)Value.Max];
                    for (int i = (int)Value.min; i < Value.Max; i++)
                    {
                        Values[i] = availableLanguages[i].ToString();
                    }
                    break;
                case OptionType.MusicSound:
                    Value.Max = 100;
                    Value.min = 0;
                    break;
                case OptionType.Quality:
                    string[] qualityLevels = QualitySettings.names;
                    Value.Max = qualityLevels.Length;
                    Value.min = 0;

                    // Quality follows the same pattern: Max equals the number of level names and
                    // Values holds each name.
                    Values = new object[(int)Value.Max];
                    for (int i = (int)Value.min; i < Value.Max; i++)
                    {
                        Values[i] = qualityLevels[i];
                    }
                    break;

                case OptionType.Resolution:

                    List<Resolution> qualityLeveлls = new List<Resolution>();
                    Resolution[] rs = Screen.resolutions;

                    for (int i = 0; i < rs.Length; i++)
                    {
                        if(!qualityLeveлls.Contains(rs[i]))qualityLeveлls.Add(rs[i]);
                    }
                    // Resolution drops duplicates and sets Max to the last index, and its loop
                    // includes Max. Four distinct resolutions give Max 3 and a Values array of
                    // length 4 holding Resolution values.
                    Value.Max = qualityLeveлls.Count - 1;
                    Value.min = 0;

                    Values = new object[qualityLeveлls.Count];
                    for (int i = (int)Value.min; i <= Value.Max; i++)
                    {
                        Values[i] = qualityLeveлls[i];
                    }
                    break;
                case OptionType.SpeechSound:
                    Value.Max = 100;
                    Value.min = 0;
                    break;
                case OptionType.Subtitles:
                    Value.Max = 1;
                    Value.min = 0;
                    break;
                case OptionType.FullScreen:
                    Value.Max = 1;
                    Value.min = 0;
                    break;
                // Cases without a list, and the default branch, leave Values as it was before the
                // call.
                default:
                    break;
            }
        }

        public void NewOption(int id = -1, OptionType type = OptionType.None, OptionsGroupType groupType = OptionsGroupType.Empty, object[] values = null, Clamper value = null)
        {
            this.id = id;
            this.type = type;
            this.groupType = groupType;
            Values = values;
            // Assigning through the Value property marks the option changed; a missing value
            // becomes new Clamper(0).
            if(value != null)
            {
                Value = value;
            }
            else
            {
                Value = new Clamper(0);
            }
        }
        public OptionsGroupType GroupType
        {
            get
            {
                return groupType;
            }
        }



        public int ID
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }


        public OptionType Type
        {
            get
            {
                return type;
            }

            set
            {
                type = value;
            }
        }

        public object[] Values
        {
            get
            {
                return values;
            }

            set
            {
                this.values = value;
            }
        }

        public Clamper Value
        {
            get
            {
                return value;
            }

            set
            {
                IsChanged = true;
                this.value = value;
            }
        }


        public string Title
        {
            get
            {
                return title;
            }

            set
            {
                title = value;
            }
        }

        public string Icon
        {
            get
            {
                return icon;
            }

            set
            {
                icon = value;
            }
        }

        /// <summary>
        /// Name is the asset's Unity name, while Title is the serialized title.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
        }

        public UIItemType ItemType
        {
            get
            {
                return itemType;
            }
        }

        public object GetValue()
        {
            // Values is used only when it exists and current lies between 0 and Values.Length - 1.
            // Otherwise current is clamped in place into min..Max and returned: min 0, Max 100 and
            // current 130 store and return 100.
            if(Values != null && Value.current < Values.Length && Value.current >= 0)
            {
                return Values[(int)(float)Value];
            }
            else
            {
                if(Value.current < Value.min)
                {
                    Value.current = Value.min;
                }
                if(Value.current > Value.Max)
                {
                    Value.current = Value.Max;
                }
                return Value.current;
            }
        }
    }
}
