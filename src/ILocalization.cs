/*
 * Translates keys, with TryLocalize reporting whether a key has text, and lists the available
 * languages.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The translation service (StaticType.Localization).
    /// </summary>
    public interface ILocalization : IStatic
    {
        bool TryLocalize(string key, out string text);

        List<SystemLanguage> GetAvailableLanguages();
    }
}
