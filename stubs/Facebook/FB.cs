// Stands in for the Facebook SDK (Facebook.Unity): Init calls back; login and "me?fields=name" answer from FB_USER_ID and FB_USER_NAME, cancelled when unset.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
    }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
    }

    public static class FB
    {
        static string s_userName;
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        /// <summary>
        /// Calls onInitComplete at once and never calls onHideUnity, which the SDK calls when its
        /// own UI covers or uncovers the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            Debug.Log("[Facebook] init");
            onInitComplete?.Invoke();
        }

        /// <summary>
        /// Only logs here, whereas the SDK sends an app activation event to Facebook.
        /// </summary>
        public static void ActivateApp()
        {
            Debug.Log("[Facebook] activate app");
        }

        /// <summary>
        /// The permissions are ignored and no dialog is shown, whereas the SDK asks the user to
        /// grant them.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            string id = Environment.GetEnvironmentVariable("FB_USER_ID");
            string name = Environment.GetEnvironmentVariable("FB_USER_NAME");
            var result = new Result();
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(name))
                result.Cancelled = true;
            else
            {
                AccessToken.CurrentAccessToken = new AccessToken { UserId = id };
                s_userName = name;
            }
            Debug.Log("[Facebook] login " + (result.Cancelled ? "cancelled" : "as " + id));
            callback?.Invoke(result);
        }

        // Answers "me?fields=name" for the logged-in user; other queries are not served.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            var result = new Result();
            if (!IsLoggedIn)
                result.Error = "not logged in";
            else if (query.TrimStart('/') == "me?fields=name")
                result.ResultDictionary = new Dictionary<string, object> { { "id", AccessToken.CurrentAccessToken.UserId }, { "name", s_userName } };
            else
                result.Error = "query not served: " + query;
            Debug.Log("[Facebook] API " + query + (result.Error != null ? ": " + result.Error : ""));
            callback?.Invoke(result);
        }
    }
}

namespace Facebook.MiniJSON
{
    // src only imports this namespace.
    internal static class Namespace { }
}
