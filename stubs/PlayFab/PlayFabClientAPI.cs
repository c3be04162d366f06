// Stand-in for PlayFab's client API: user data is kept in playfab.json under Application.persistentDataPath; no server is called.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        /// <summary>
        /// Merges the request's keys into the stored user data and answers on the same call.
        /// </summary>
        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            try
            {
                // No login is checked here, whereas PlayFab's client API answers a call made
                // before login with an error.
                var path = Path.Combine(Application.persistentDataPath, "playfab.json");
                var data = File.Exists(path)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                    : new Dictionary<string, string>();
                if (request.Data != null)
                {
                    foreach (var pair in request.Data)
                    {
                        data[pair.Key] = pair.Value;
                    }
                }
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, JsonSerializer.Serialize(data));
            }
            catch (Exception exception) when (exception is IOException || exception is JsonException || exception is UnauthorizedAccessException)
            {
                errorCallback?.Invoke(new PlayFabError { ErrorMessage = exception.Message });
                return;
            }
            resultCallback?.Invoke(new UpdateUserDataResult());
        }
    }

    public class PlayFabError
    {
        public string ErrorMessage { get; set; }

        public string GenerateErrorReport()
        {
            return ErrorMessage;
        }
    }
}
