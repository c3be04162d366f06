/*
 * A minimal battle-map entry built from a scene path alone. Only Path is set, IsBattle and MapType
 * are fixed to battle, and every other property keeps its default of null, zero or false.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CyreLor
{
    public class MapEntitySimple : IMapEntity
    {
        public MapEntitySimple(string path)
        {
            Path = path;
            Debug.LogWarningFormat("Create map: {0}", path);
        }

        #region IMapEntity
        /// <summary>
        /// Starts false, so Scenes.GetRandomMap skips this entry unless something sets it.
        /// </summary>
        public bool IsAvailable { get; set; }
        public bool IsBattle { get { return true; } }
        public string Path { get; private set; }
        public string Location { get; private set; }
        public List<MapTheme> Themes { get; private set; }
        public MapType MapType { get { return MapType.Battle; } }
        public Sprite IconSprite { get; private set; }
        public Sprite PictureSprite { get; private set; }
        public int ID { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public string Icon { get; private set; }
        #endregion

        #region IUIItem
        public UIItemType ItemType { get { return UIItemType.ItemMap; } }
        #endregion
    }
}
