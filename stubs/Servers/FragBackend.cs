// Stand-in for the Frag backend server: accounts, user data, the app's default data and metadata,
// store items, receipt checks, social sign-in and leaderboard stats. Shared by every player of the process.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servers
{
    /// <summary>The backend's answer to one request; Data is JSON text or null.</summary>
    public class FragReply
    {
        public bool IsSuccess;
        public string ErrorMessage;
        public string UserID;
        public string Data;
    }

    public static class FragBackend
    {
        private class Account
        {
            public string Password;
            public string Email;
            public string UserID;
            public string Data = "{}";
        }

        private static readonly ConcurrentDictionary<string, Account> _accounts = new ConcurrentDictionary<string, Account>();
        private static readonly ConcurrentDictionary<string, double> _bestStats = new ConcurrentDictionary<string, double>();

        /// <summary>Forgets every account and stat (a new session).</summary>
        public static void Reset()
        {
            _accounts.Clear();
            _bestStats.Clear();
        }

        public static FragReply Register(string user, string password, string email)
        {
            Account account = new Account { Password = password, Email = email, UserID = Guid.NewGuid().ToString("N") };
            return _accounts.TryAdd(user, account) ? Ok(account, null) : Error("User name already taken");
        }

        public static FragReply Login(string user, string password)
        {
            return Authorized(user, password, account => Ok(account, null));
        }

        public static FragReply AccountInfo(string user, string password)
        {
            return Authorized(user, password, account => Ok(account, new JObject { ["UserName"] = user, ["Email"] = account.Email }.ToString()));
        }

        public static FragReply SaveUserData(string user, string password, string json)
        {
            return Authorized(user, password, account =>
            {
                account.Data = json;
                return Ok(account, null);
            });
        }

        public static FragReply GetUserData(string user, string password)
        {
            return Authorized(user, password, account => Ok(account, account.Data));
        }

        public static FragReply InitUserWithDefaultData(string user, string password)
        {
            return Authorized(user, password, account =>
            {
                account.Data = ReadResource("DefaultGameState.json");
                return Ok(account, account.Data);
            });
        }

        public static FragReply GetAppDefaultData(string user, string password)
        {
            return Authorized(user, password, account => Ok(account, ReadResource("DefaultGameState.json")));
        }

        public static FragReply GetAppMetaData(string user, string password, float version)
        {
            return Authorized(user, password, account => Ok(account, ReadResource("GameMetaData.json")));
        }

        /// <summary>The app's in-app items (the metadata's "InApps").</summary>
        public static FragReply GetStoreItems(string user, string password)
        {
            return Authorized(user, password, account => Ok(account, JObject.Parse(ReadResource("GameMetaData.json"))["InApps"].ToString()));
        }

        /// <summary>No store is reachable here, so no receipt is ever paid.</summary>
        public static FragReply VerifyPurchase(string store, string receipt)
        {
            return Error(store + " receipt is not valid: no payment found");
        }

        /// <summary>No sign-in service is reachable here, so no token can be checked.</summary>
        public static FragReply SocialSignIn(string service, string token)
        {
            return Error(service + " sign-in refused: the token cannot be verified");
        }

        /// <summary>Keeps the best value of each stat (a JSON object of numbers) for the user.</summary>
        public static FragReply SaveUserStats(string user, string password, string statsJson)
        {
            return Authorized(user, password, account =>
            {
                foreach (KeyValuePair<string, double> stat in JsonConvert.DeserializeObject<Dictionary<string, double>>(statsJson))
                {
                    _bestStats.AddOrUpdate(user + "/" + stat.Key, stat.Value, (key, best) => Math.Max(best, stat.Value));
                }
                return Ok(account, null);
            });
        }

        private static FragReply Authorized(string user, string password, Func<Account, FragReply> answer)
        {
            Account account;
            if (!_accounts.TryGetValue(user, out account) || account.Password != password)
            {
                return Error("Wrong user name or password");
            }
            return answer(account);
        }

        private static string ReadResource(string file)
        {
            return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", file));
        }

        private static FragReply Ok(Account account, string data)
        {
            return new FragReply { IsSuccess = true, UserID = account.UserID, Data = data };
        }

        private static FragReply Error(string message)
        {
            return new FragReply { ErrorMessage = message };
        }
    }
}
