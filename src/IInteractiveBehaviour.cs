using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// An object the player can use when near it.
    /// </summary>
    public interface IInteractiveBehaviour : ISender
    {
        bool Interactable { get; set; }
        string Name { get; }
        Transform Transform { get; }

        void SetHighlighted(bool value);
        void Use(int playerId);
    }
}
