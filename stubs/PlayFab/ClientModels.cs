// Stand-in for PlayFab.ClientModels: the request and result of UpdateUserData.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data { get; set; }
    }

    public class UpdateUserDataResult
    {
    }
}
