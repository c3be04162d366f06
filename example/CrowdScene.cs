using System.Text.Json;
using CyreLor;
using CyreLor.Purchasing;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The CROWD game's first scene: the common services with the crowd's profile, tables and game
    /// manager, then the bot dispatcher and its pool, the colliders container, the store listener,
    /// input, navigation, the top-down camera and the arena's spawn points (team 0 near its centre,
    /// the neutral grid around it).
    /// </summary>
    public static class CrowdScene
    {
        // Team colours of the scene's team materials, team 0 first.
        private const string Colors = "#2F7FFF #FF3B30 #34C759 #FFCC00 #AF52DE #FF9500 #5AC8FA #FF2D55 #A2845E #8E8E93";

        public static GameObject Build()
        {
            GameObject services = CommonScene.Build<ProfileCrowd, ReferencesContainerCrowd, GameManagerCrowd>("Crowd");
            SerializedFields(services.GetComponent<ReferencesContainerCrowd>(), "units", "longs", "purchases");

            GameManagerCrowd gameManager = services.GetComponent<GameManagerCrowd>();
            Prefabs.Fill(gameManager, @"{""materials"": [""Materials/Teams/0"", ""Materials/Teams/1"", ""Materials/Teams/2"", ""Materials/Teams/3"",
                ""Materials/Teams/4"", ""Materials/Teams/5"", ""Materials/Teams/6"", ""Materials/Teams/7"", ""Materials/Teams/8"", ""Materials/Teams/9""],
                ""effects"": [0, 1, 2, 3, 4, 5, 6, 7, 8, 9], ""timeSounds"": [11, 12, 13, 14], ""dataLongsUnitsUnlock"": [""longs.unlock.police""],
                ""priceBattleCompleteAds"": {""placementId"": ""video"", ""resourceType"": ""Resources"", ""resourceId"": ""resources.gold"", ""requirement"": {}}}");
            string[] colors = Colors.Split(' ');
            for (int i = 0; i < colors.Length; i++)
            {
                ColorUtility.TryParseHtmlString(colors[i], out Color color);
                gameManager.GetMaterial(i).color = color;
            }

            GameObject pool = new GameObject("Pool");
            pool.SetActive(false);
            Prefabs.Set(services.AddComponent<AIDispatcherSingle>(), "poolParent", pool.transform);
            services.AddComponent<ColliderInfoContainer>();
            services.AddComponent<InAppListener>();
            services.AddComponent<NavigationSystemUNavMesh>();
            Prefabs.Fill(services.AddComponent<InputController>(), @"{""debug"": false, ""sendAimer"": false, ""axisAsDictionary"": true,
                ""axisesEnums"": [""Horizontal"", ""Vertical""], ""buttonsEnums"": []}");
            Prefabs.Build(Camera);

            GameObject spawns = new GameObject("Spawns");
            spawns.AddComponent<RespawnController>();
            Spawn(spawns, 0, new Vector3(0f, 0f, 5f));
            for (int x = -80; x <= 80; x += 20)
            {
                for (int z = -80; z <= 80; z += 20)
                {
                    Spawn(spawns, -1, new Vector3(x, 0f, z));
                }
            }
            return services;
        }

        private static void Spawn(GameObject parent, int team, Vector3 position)
        {
            GameObject point = new GameObject("Spawn");
            point.transform.SetParent(parent.transform, false);
            point.transform.position = position;
            point.AddComponent<Spawn>().Team = team;
        }

        /// <summary>
        /// Some fields of a table's rows are kept only in the scene's serialized form (requirements,
        /// purchase ids, descriptions), not in the dictionary form the table is read from: a data
        /// file row lists them under "fields", set here on the loaded row of the same id.
        /// </summary>
        public static void SerializedFields(ReferencesContainerBase references, params string[] tables)
        {
            foreach (string table in tables)
            {
                TextAsset data = Resources.Load<TextAsset>("Data/Crowd/" + table);
                using (JsonDocument doc = JsonDocument.Parse(data.text))
                {
                    ReferenceCollection collection = null;
                    foreach (JsonElement row in doc.RootElement.GetProperty("items").EnumerateArray())
                    {
                        collection = collection ?? references.GetRefs<ReferenceCollection>((ReferenceType)row.GetProperty("type").GetInt32());
                        if (row.TryGetProperty("fields", out JsonElement fields))
                        {
                            JsonUtility.FromJsonOverwrite(fields.GetRawText(), collection.GetRef<IReference>(row.GetProperty("id").GetString()));
                        }
                    }
                }
            }
        }

        private const string Camera = @"{""name"": ""MainCamera"", ""components"": [{""type"": ""TopDownCamera"", ""fields"": {""transform"": ""."", ""mainCamera"": ""Pitch/Camera""}}],
            ""children"": [{""name"": ""Pitch"", ""children"": [{""name"": ""Camera"", ""components"": [{""type"": ""Camera""}]}]}]}";
    }
}
