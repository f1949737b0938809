// Stand-in for the Frag.Services SDK (client side): the account, store and leaderboard services, which
// call the Frag backend stand-in (Servers.FragBackend) and run their callbacks as soon as it answers.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Servers;

namespace Frag.Services
{
    public enum Protocol
    {
        Http,
        Https
    }

    /// <summary>A backend reply; Data is the JSON the backend sent, if any.</summary>
    public class ServiceResponse
    {
        public bool IsSuccess { get; set; }
        public string ErrorMessage { get; set; }
        public string UserID { get; set; }
        public JToken Data { get; set; }

        internal static void Answer<T>(FragReply reply, Action<T> callback) where T : ServiceResponse, new()
        {
            callback(new T
            {
                IsSuccess = reply.IsSuccess,
                ErrorMessage = reply.ErrorMessage,
                UserID = reply.UserID,
                Data = reply.Data == null ? null : JToken.Parse(reply.Data)
            });
        }
    }
}

namespace Frag.Services.internals
{
    public static class FGJson
    {
        public static string ToJson(object value)
        {
            return JsonConvert.SerializeObject(value);
        }
    }
}

namespace Frag.Services.external
{
    public class SocialLoginResponse : ServiceResponse
    {
    }
}

namespace Frag.Services.UserManagement
{
    using Frag.Services.external;

    public class UserManagementResponse : ServiceResponse
    {
    }

    public class RegisterUserResponse : ServiceResponse
    {
    }

    public class LoginUserResponse : ServiceResponse
    {
    }

    public class AccountInfoResponse : ServiceResponse
    {
    }

    public class UserDataResponse : ServiceResponse
    {
    }

    public class InitUserWithDefaultDataResponse : ServiceResponse
    {
    }

    public class DefaultDataResponse : ServiceResponse
    {
    }

    public class MetaDataResponse : ServiceResponse
    {
    }

    public class UserManagementService
    {
        public UserManagementService(string apiKey, int appId, Protocol protocol)
        {
        }

        public void RegisterUser(string user, string password, string email, Action<RegisterUserResponse> callback)
        {
            ServiceResponse.Answer(FragBackend.Register(user, password, email), callback);
        }

        public void LoginUser(string user, string password, Action<LoginUserResponse> callback)
        {
            ServiceResponse.Answer(FragBackend.Login(user, password), callback);
        }

        public void GetAccountInfo(string user, string password, Action<AccountInfoResponse> callback)
        {
            ServiceResponse.Answer(FragBackend.AccountInfo(user, password), callback);
        }

        public void SaveUserData(string user, string password, JObject data, Action<UserManagementResponse> callback)
        {
            ServiceResponse.Answer(FragBackend.SaveUserData(user, password, data.ToString(Formatting.None)), callback);
        }

        public void GetUserData(string user, string password, Action<UserDataResponse> callback)
        {
            ServiceResponse.Answer(FragBackend.GetUserData(user, password), callback);
        }

        public void LoginWithFacebookAccount(string apiKey, int appId, string token, Action<SocialLoginResponse> callback)
        {
            ServiceResponse.Answer(FragBackend.SocialSignIn("Facebook", token), callback);
        }

        public void LoginWithGoogleAccount(string apiKey, int appId, string token, Action<SocialLoginResponse> callback)
        {
            ServiceResponse.Answer(FragBackend.SocialSignIn("Google", token), callback);
        }

        public void LinkFacebookAccount(string user, string password, string token, Action<AccountInfoResponse> callback)
        {
            ServiceResponse.Answer(FragBackend.SocialSignIn("Facebook", token), callback);
        }

        public void LinkGoogleAccount(string user, string password, string token, Action<AccountInfoResponse> callback)
        {
            ServiceResponse.Answer(FragBackend.SocialSignIn("Google", token), callback);
        }

        public void InitUserWithDefaultData(string user, string password, Action<InitUserWithDefaultDataResponse> callback)
        {
            ServiceResponse.Answer(FragBackend.InitUserWithDefaultData(user, password), callback);
        }

        public void GetAppDefaultData(string user, string password, Action<DefaultDataResponse> callback)
        {
            ServiceResponse.Answer(FragBackend.GetAppDefaultData(user, password), callback);
        }

        public void GetAppMetaData(string user, string password, float version, Action<MetaDataResponse> callback)
        {
            ServiceResponse.Answer(FragBackend.GetAppMetaData(user, password, version), callback);
        }
    }
}

namespace Frag.Services.store
{
    public class StoreServiceResponse : ServiceResponse
    {
    }

    public class StoreService
    {
        private readonly string _user;
        private readonly string _password;

        public StoreService(string apiKey, int appId, string user, string password, Protocol protocol)
        {
            _user = user;
            _password = password;
        }

        public void GetStoreItems(Action<StoreServiceResponse> callback)
        {
            ServiceResponse.Answer(FragBackend.GetStoreItems(_user, _password), callback);
        }

        public void VerifyGooglePlayPurchase(string purchaseData, string signature, string productId, Action<StoreServiceResponse> callback)
        {
            ServiceResponse.Answer(FragBackend.VerifyPurchase("Google Play", purchaseData), callback);
        }

        public void VerifyITunesPurchase(string receipt, Action<StoreServiceResponse> callback)
        {
            ServiceResponse.Answer(FragBackend.VerifyPurchase("iTunes", receipt), callback);
        }
    }
}

namespace Frag.Services.Leaderboards
{
    public class LeaderboardResponse : ServiceResponse
    {
    }

    public class LeaderboardService
    {
        private readonly string _user;
        private readonly string _password;

        public LeaderboardService(string apiKey, int appId, string user, string password, Protocol protocol)
        {
            _user = user;
            _password = password;
        }

        public void SaveUserStats(Dictionary<string, double> stats, Action<LeaderboardResponse> callback)
        {
            ServiceResponse.Answer(FragBackend.SaveUserStats(_user, _password, JsonConvert.SerializeObject(stats)), callback);
        }
    }
}
