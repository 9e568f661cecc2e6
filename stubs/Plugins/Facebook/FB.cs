// Stand-in for the Facebook SDK: FB, signing in the test user of facebook.json and answering its graph queries.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public static class FB
    {
        private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private static FacebookSettings settings;
        private static int postCount;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>
        /// Sets IsInitialized and runs onInitComplete at once, before returning, reading no app id;
        /// the SDK itself throws when it has no app id and calls back only after its platform has
        /// loaded.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            // Only prints a line here; the SDK records an app activation with Facebook.
            RequireInit();
            Console.WriteLine("Facebook: ActivateApp");
        }

        /// <summary>
        /// Signs in the user of facebook.json, granting every permission asked for.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            RequireInit();
            string error;
            settings = FacebookSettings.Load(out error);
            Dictionary<string, object> result = new Dictionary<string, object>();
            if (settings == null)
            {
                AccessToken.CurrentAccessToken = null;
                result["error"] = new Dictionary<string, object> { { "message", error } };
            }
            else
            {
                List<string> granted = new List<string>(permissions ?? new[] { "public_profile" });
                string token = Guid.NewGuid().ToString("N");
                AccessToken.CurrentAccessToken = new AccessToken(token, settings.UserId, granted);
                result["user_id"] = settings.UserId;
                result["access_token"] = token;
                result["permissions"] = string.Join(",", granted);
                result["expiration_timestamp"] = DateTimeOffset.UtcNow.AddDays(60).ToUnixTimeSeconds().ToString();
                Console.WriteLine("Facebook: logged in " + settings.UserId + " " + settings.User.GetValueOrDefault("name"));
            }
            if (callback != null)
            {
                callback(new Result(JsonSerializer.Serialize(result, jsonOptions)));
            }
        }

        public static void LogOut()
        {
            RequireInit();
            AccessToken.CurrentAccessToken = null;
            settings = null;
        }

        /// <summary>
        /// Answers "me", "me/friends" and "me/invitable_friends" with their "fields" (id and name
        /// when none are asked for; the id always) from facebook.json, in the graph API's JSON shape.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            RequireInit();
            // method and formData are ignored, so the answer comes only from the query and
            // facebook.json; the SDK sends both with its request to the graph API.
            object answer = Graph(query);
            if (callback != null)
            {
                callback(new Result(JsonSerializer.Serialize(answer, jsonOptions)));
            }
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            // Only prints the event and its values; the SDK sends them to Facebook's app events.
            RequireInit();
            StringBuilder line = new StringBuilder("Facebook: LogAppEvent " + logEvent);
            if (valueToSum.HasValue)
            {
                line.Append(" valueToSum=" + valueToSum.Value);
            }
            if (parameters != null)
            {
                List<string> pairs = new List<string>();
                foreach (KeyValuePair<string, object> pair in parameters)
                {
                    pairs.Add(pair.Key + "=" + pair.Value);
                }
                line.Append(" {" + string.Join(", ", pairs) + "}");
            }
            Console.WriteLine(line.ToString());
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            // No share dialog opens and nothing is posted: the link is printed, and the callback
            // gets a made-up postId of owner and running count, such as "0_1" for a first share
            // while logged out.
            RequireInit();
            Console.WriteLine("Facebook: ShareLink " + contentURL + " title=\"" + contentTitle + "\" description=\"" + contentDescription + "\" photo=" + photoURL);
            postCount++;
            string owner = IsLoggedIn ? AccessToken.CurrentAccessToken.UserId : "0";
            Dictionary<string, object> result = new Dictionary<string, object> { { "postId", owner + "_" + postCount } };
            if (callback != null)
            {
                callback(new Result(JsonSerializer.Serialize(result, jsonOptions)));
            }
        }

        private static void RequireInit()
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("Facebook object is not yet loaded. Did you call FB.Init()?");
            }
        }

        private static object Graph(string query)
        {
            if (!IsLoggedIn || settings == null)
            {
                return GraphError("An active access token must be used to query information about the current user.", "OAuthException", 2500);
            }
            string path = query;
            string[] fields = { "id", "name" };
            int mark = query.IndexOf('?');
            if (mark >= 0)
            {
                path = query.Substring(0, mark);
                foreach (string pair in query.Substring(mark + 1).Split('&'))
                {
                    if (pair.StartsWith("fields="))
                    {
                        fields = Uri.UnescapeDataString(pair.Substring("fields=".Length)).Split(',');
                    }
                }
            }
            path = path.Trim('/');
            switch (path)
            {
                case "me":
                    return Pick(settings.User, fields);
                case "me/friends":
                    return List(settings.Friends, fields);
                case "me/invitable_friends":
                    return List(settings.InvitableFriends, fields);
                default:
                    return GraphError("(#803) Unknown path components: /" + path, "OAuthException", 803);
            }
        }

        private static Dictionary<string, object> List(List<Dictionary<string, object>> people, string[] fields)
        {
            List<object> data = new List<object>();
            foreach (Dictionary<string, object> person in people)
            {
                data.Add(Pick(person, fields));
            }
            return new Dictionary<string, object> { { "data", data } };
        }

        private static Dictionary<string, object> Pick(Dictionary<string, object> person, string[] fields)
        {
            Dictionary<string, object> picked = new Dictionary<string, object>();
            if (person.ContainsKey("id"))
            {
                picked["id"] = person["id"];
            }
            foreach (string field in fields)
            {
                string name = field.Trim();
                if (person.ContainsKey(name))
                {
                    picked[name] = person[name];
                }
            }
            return picked;
        }

        private static Dictionary<string, object> GraphError(string message, string type, int code)
        {
            Dictionary<string, object> details = new Dictionary<string, object> { { "message", message }, { "type", type }, { "code", code } };
            return new Dictionary<string, object> { { "error", details } };
        }
    }
}
