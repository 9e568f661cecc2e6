// Stand-in for the Facebook SDK: the test user and friends that sign-in and the graph answer with.
using System.Collections.Generic;
using System.IO;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
    /// <summary>
    /// facebook.json from the current directory, else from beside this assembly:
    /// {"user": {"id", "name"}, "friends": [...], "invitable_friends": [...]}.
    /// </summary>
    internal sealed class FacebookSettings
    {
        private const string FileName = "facebook.json";

        internal Dictionary<string, object> User;
        internal List<Dictionary<string, object>> Friends;
        internal List<Dictionary<string, object>> InvitableFriends;

        internal string UserId
        {
            get { return User["id"].ToString(); }
        }

        /// <summary>
        /// Null, with the reason in error, when there is no readable file or it names no user id.
        /// </summary>
        internal static FacebookSettings Load(out string error)
        {
            string path = FileName;
            if (!File.Exists(path))
            {
                path = Path.Combine(Path.GetDirectoryName(typeof(FacebookSettings).Assembly.Location), FileName);
            }
            if (!File.Exists(path))
            {
                error = "No " + FileName + " in the current directory or beside " + typeof(FacebookSettings).Assembly.Location;
                return null;
            }
            Dictionary<string, object> root = Json.Deserialize(File.ReadAllText(path)) as Dictionary<string, object>;
            FacebookSettings settings = new FacebookSettings();
            settings.User = root != null && root.ContainsKey("user") ? root["user"] as Dictionary<string, object> : null;
            if (settings.User == null || !settings.User.ContainsKey("id"))
            {
                error = Path.GetFullPath(path) + " names no user with an id";
                return null;
            }
            settings.Friends = People(root, "friends");
            settings.InvitableFriends = People(root, "invitable_friends");
            error = null;
            return settings;
        }

        private static List<Dictionary<string, object>> People(Dictionary<string, object> root, string key)
        {
            List<Dictionary<string, object>> people = new List<Dictionary<string, object>>();
            List<object> list = root.ContainsKey(key) ? root[key] as List<object> : null;
            if (list != null)
            {
                foreach (object item in list)
                {
                    Dictionary<string, object> person = item as Dictionary<string, object>;
                    if (person != null)
                    {
                        people.Add(person);
                    }
                }
            }
            return people;
        }
    }
}
