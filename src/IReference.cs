using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// A config entry: its id, its kind and its player data; it turns to and from a dictionary.
    /// </summary>
    public interface IReference
    {
        string Id { get; }

        ReferenceType Type { get; }

        long Order { get; }

        Data Data { get; }

        Dictionary<string, object> Serialize();

        void Deserealize(Dictionary<string, object> dictionary);
    }
}
