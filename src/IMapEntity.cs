using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// A map of the catalogue: its scene path, kind and the art shown for it.
    /// </summary>
    public interface IMapEntity
    {
        int ID { get; }
        string Name { get; }
        string Path { get; }
        string Location { get; }
        MapType MapType { get; }
        bool IsBattle { get; }
        bool IsAvailable { get; set; }
        List<MapTheme> Themes { get; }
        Sprite IconSprite { get; }
        Sprite PictureSprite { get; }
    }
}
