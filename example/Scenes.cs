/*
 * Maps each lowercase game name to the builder of that game's first scene. Build runs the matching
 * builder once and reports whether one was found, and Names lists the accepted keys for the usage
 * message.
 */
using System;
using System.Collections.Generic;

namespace Example
{
    /// <summary>
    /// The scene builder of each game, by the name given on the command line.
    /// </summary>
    public static class Scenes
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>
        {
            ["common"] = () => DepartmentsScene.Build(),
            ["mergegames"] = () => MergeGamesScene.Build(),
            ["crowd"] = () => CrowdScene.Build(),
            ["hero"] = () => HeroScene.Build(),
            ["shooter"] = () => ShooterScene.Build(),
            ["craft"] = () => CraftScene.Build(),
            ["panzers"] = () => PanzersScene.Build(),
            ["sniperduel"] = () => SniperDuelScene.Build(),
        };

        public static IEnumerable<string> Names => builders.Keys;

        public static bool Build(string game)
        {
            // Lowercasing with the invariant culture lets "Hero" or "HERO" match the key "hero". A
            // null or unknown name returns false and builds nothing.
            if (game == null || !builders.TryGetValue(game.ToLowerInvariant(), out Action build))
            {
                return false;
            }
            build();
            return true;
        }
    }
}
