// Service stand-in: the Facebook SDK (Facebook.Unity) as a plain local sign-in service. Login signs
// in the user named by the settings FB_USER_ID and FB_USER_NAME (environment variables), or answers
// as cancelled when FB_USER_ID is not set; graph calls answer from that user, who has no friends;
// app invites answer as cancelled. Answers are delivered on the next frame of the player loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IAppInviteResult : IResult { }

    class Result : ILoginResult, IGraphResult, IAppInviteResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public string RawResult { get { return JsonSerializer.Serialize(ResultDictionary); } }

        public Result(Dictionary<string, object> dictionary, string error)
        {
            ResultDictionary = dictionary;
            Error = error;
        }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
        public IEnumerable<string> Permissions { get; internal set; }
        internal string UserName;
    }

    public static class FB
    {
        static readonly List<Action> pending = new List<Action>();

        static FB()
        {
            EngineHost.FrameUpdate += Deliver;
            EngineHost.Cleared += () =>
            {
                pending.Clear();
                IsInitialized = false;
                AccessToken.CurrentAccessToken = null;
            };
        }

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            // onHideUnity and authResponse are ignored, and onHideUnity is never called. In the
            // SDK, onHideUnity is called when a Facebook dialog hides or shows the game.
            IsInitialized = true;
            if (onInitComplete != null) pending.Add(() => onInitComplete());
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string id = Environment.GetEnvironmentVariable("FB_USER_ID");
            Result result;
            if (string.IsNullOrEmpty(id))
            {
                result = new Result(new Dictionary<string, object> { { "cancelled", true } }, null);
                result.Cancelled = true;
            }
            else
            {
                string name = Environment.GetEnvironmentVariable("FB_USER_NAME");
                // Every permission asked for is granted. In the SDK the user may decline some, and
                // only the granted ones are listed.
                List<string> granted = permissions == null ? new List<string>() : permissions.ToList();
                AccessToken token = new AccessToken { UserId = id, Permissions = granted, UserName = string.IsNullOrEmpty(name) ? id : name };
                result = new Result(new Dictionary<string, object> { { "user_id", id }, { "granted_permissions", granted.Cast<object>().ToList() } }, null);
                // As in the SDK, the session starts when the answer arrives.
                pending.Add(() => AccessToken.CurrentAccessToken = token);
            }
            Answer(callback, result);
        }

        public static void LogOut() { AccessToken.CurrentAccessToken = null; }

        /// <summary>Graph calls: "me" with the asked fields (id, name, first_name), and the lists
        /// "me/friends" and "app/scores", which are empty.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            string path = query.TrimStart('/');
            string fields = "";
            int q = path.IndexOf('?');
            if (q >= 0)
            {
                foreach (string part in path.Substring(q + 1).Split('&'))
                    if (part.StartsWith("fields=")) fields = part.Substring(7);
                path = path.Substring(0, q);
            }
            AccessToken token = AccessToken.CurrentAccessToken;
            Dictionary<string, object> answer = new Dictionary<string, object>();
            string error = null;
            if (token == null)
                error = "An active access token must be used to query information about the current user.";
            else if (path == "me")
            {
                answer["id"] = token.UserId;
                foreach (string field in fields.Split(','))
                {
                    if (field == "name") answer["name"] = token.UserName;
                    // first_name is the stored name up to its first space. The Graph API instead
                    // gives the profile's own first-name field.
                    if (field == "first_name") answer["first_name"] = token.UserName.Split(' ')[0];
                }
            }
            else if (path == "me/friends" || path == "app/scores")
                answer["data"] = new List<object>();
            else
                error = "Unsupported get request: " + path;
            if (error != null) answer["error"] = new Dictionary<string, object> { { "message", error } };
            Answer(callback, new Result(answer, error));
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
            {
                Result result = new Result(new Dictionary<string, object> { { "cancelled", true } }, null);
                result.Cancelled = true;
                Answer(callback, result);
            }
        }

        static void Answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
        {
            if (callback != null) pending.Add(() => callback(result));
        }

        /// <summary>Once a frame: calls the answers given since the last frame.</summary>
        static void Deliver()
        {
            Action[] now = pending.ToArray();
            pending.Clear();
            foreach (Action a in now)
            {
                try { a(); }
                catch (Exception e) { EngineHost.Report(e); }
            }
        }
    }
}
