using System;
using System.IO;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts a game's scene as the program does, in a fresh world with its own data folder, and
    /// drives it with the player's commands.
    /// </summary>
    public static class Play
    {
        public static string DataPath { get; private set; }

        public static void Start(string game, string dataPath = null)
        {
            // A fresh run leaves the last run's data folder behind it.
            if (dataPath == null && DataPath != null && Directory.Exists(DataPath))
                Directory.Delete(DataPath, true);
            DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Host.Reset(DataPath);
            // A new run of the program starts the project's static state afresh.
            typeof(CyreLor.Saves).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            CyreLor.ExtensionsBase.lastTimeGet = -1;
            Assert.True(Scenes.Build(game));
            Host.Frame();
        }

        /// <summary>
        /// Starts the same game again on the data that the last run saved.
        /// </summary>
        public static void Restart(string game) => Start(game, DataPath);

        public static string Do(string command) => Host.Execute(command);

        /// <summary>A game's first start asks for consent to the privacy policy: the player agrees.</summary>
        public static void Agree() => Do("click UIMain/WindowPrivatePolicy/Agree");
    }
}
