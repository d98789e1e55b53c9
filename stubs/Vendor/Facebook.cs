// Stand-in for the Facebook SDK (Facebook.Unity): signs in the user named by env FB_USER ("id:name"); unset means the login is cancelled.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST }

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
                result.Error = "FB.Init must be called first";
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
            callback(result);
        }

        /// <summary>Answers the graph path "me" (with or without a leading slash) with the fields asked, id and name by default.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Result result = new Result();
            string[] parts = query.TrimStart('/').Split('?');
            if (!IsLoggedIn)
            {
                result.Error = "An active access token must be used to query information about the current user.";
            }
            else if (parts[0] != "me")
            {
                result.Error = "Unsupported graph path: " + parts[0];
            }
            else
            {
                string fields = "id,name";
                if (parts.Length > 1)
                {
                    foreach (string pair in parts[1].Split('&'))
                    {
                        if (pair.StartsWith("fields="))
                        {
                            fields = Uri.UnescapeDataString(pair.Substring(7));
                        }
                    }
                }
                foreach (string field in fields.Split(','))
                {
                    if (field == "id")
                    {
                        result.ResultDictionary["id"] = AccessToken.CurrentAccessToken.UserId;
                    }
                    else if (field == "name")
                    {
                        result.ResultDictionary["name"] = userName;
                    }
                }
            }
            callback(result);
        }
    }
}
