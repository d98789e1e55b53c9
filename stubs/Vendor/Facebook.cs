// Stand-in for the Facebook SDK (Facebook.Unity): signs in the user named by env FB_USER ("id:name"); unset means the login is cancelled.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public class AccessToken
    {
        internal AccessToken(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; private set; }
        public static AccessToken CurrentAccessToken { get; internal set; }
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    internal class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
        public AccessToken AccessToken { get; set; }
    }

    public static class FB
    {
        private static string userName;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(Action onInitComplete)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Result result = new Result();
            string user = Environment.GetEnvironmentVariable("FB_USER");
            if (!IsInitialized)
            {
                result.Error = "log-in asked before Init";
            }
            else if (string.IsNullOrEmpty(user))
            {
                result.Cancelled = true;
            }
            else
            {
                int colon = user.IndexOf(':');
                AccessToken.CurrentAccessToken = new AccessToken(colon < 0 ? user : user.Substring(0, colon));
                userName = colon < 0 ? "" : user.Substring(colon + 1);
                result.AccessToken = AccessToken.CurrentAccessToken;
            }
            // The permissions are ignored and the callback runs before this method returns. The
            // SDK asks the user first and answers later.
            callback(result);
        }

        /// <summary>Answers the game's one query, "me?fields=id,name": the signed-in user's id and name.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Result result = new Result();
            // The query and method are ignored: any query gets the same id and name.
            if (!IsLoggedIn)
            {
                result.Error = "nobody is logged in, so there is no user to read";
            }
            else
            {
                result.ResultDictionary["id"] = AccessToken.CurrentAccessToken.UserId;
                result.ResultDictionary["name"] = userName;
            }
            callback(result);
        }
    }
}
