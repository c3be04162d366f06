using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// The player's data files: one JSON file per data collection, plus the whole-profile file.
    /// </summary>
    public interface IFiles : IStatic
    {
        string ToJSON(Dictionary<string, object> data);

        bool Exists(FileType type);

        bool Exists(ReferenceType type);

        Dictionary<string, object> GetFromFile(FileType type);

        Dictionary<string, object> GetFromFile(ReferenceType type);

        void PutIntoFile(ReferenceType type, Dictionary<string, object> data);
    }
}
