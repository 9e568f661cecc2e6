// Stand-in for the game's server: a small HTTP server on 127.0.0.1 that answers the commands of the
// game's BaseGameRequest subclasses (a url-encoded form of cmd, time, build, store, content, sign)
// with a JSON reply {result, msg, content}, keeping its data in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    public class Server
    {
        private const int ERROR_SIGN = 1;
        private const int ERROR_REQUEST = 2;
        private const int ERROR_NO_LIFE = 3;

        private readonly HttpListener listener = new HttpListener();
        private readonly string appKey;
        private Thread thread;

        // Saved data by login id.
        private readonly Dictionary<string, string> users = new Dictionary<string, string>();
        // By FB id: the friends who sent the user a life not yet taken, and those who asked for one.
        private readonly Dictionary<string, List<string>> lives = new Dictionary<string, List<string>>();
        private readonly Dictionary<string, List<string>> requests = new Dictionary<string, List<string>>();

        /// <summary>
        /// Listens at the scheme, host and port of the url, on any path; the sign is checked with
        /// the game's app key.
        /// </summary>
        public Server(Uri url, string appKey)
        {
            listener.Prefixes.Add(url.GetLeftPart(UriPartial.Authority) + "/");
            this.appKey = appKey;
        }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Listen) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
            thread.Join();
        }

        // One request at a time, so the data needs no lock.
        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    // Closed by Stop.
                    return;
                }
                string reply;
                try
                {
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        reply = Answer(reader.ReadToEnd());
                    }
                }
                catch (Exception e)
                {
                    reply = Failure(ERROR_REQUEST, e.Message);
                }
                byte[] data = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = data.Length;
                try
                {
                    context.Response.OutputStream.Write(data, 0, data.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // The game went away, or Stop closed the listener.
                }
            }
        }

        /// <summary>
        /// The sign is the MD5 of every field's value but the sign's, in the order sent, and the app key.
        /// </summary>
        private string Answer(string form)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            StringBuilder signed = new StringBuilder();
            foreach (string pair in form.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split('=', 2);
                string name = WebUtility.UrlDecode(parts[0]);
                string value = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : string.Empty;
                fields[name] = value;
                if (name != "sign")
                {
                    signed.Append(value);
                }
            }
            signed.Append(appKey);
            string sign;
            if (!fields.TryGetValue("sign", out sign) || sign != Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(signed.ToString()))))
            {
                return Failure(ERROR_SIGN, "bad sign");
            }
            string cmd;
            fields.TryGetValue("cmd", out cmd);
            JsonElement content = JsonDocument.Parse(fields["content"]).RootElement;
            switch (cmd)
            {
                case "login":
                    string data;
                    users.TryGetValue(content.GetProperty("loginId").GetString(), out data);
                    // The game reads the user's saved data from msg; a new user has none.
                    return Success(data ?? string.Empty, null);
                case "savedata":
                    users[content.GetProperty("loginId").GetString()] = content.GetProperty("data").GetString();
                    return Success("saved", null);
                case "sendlife":
                case "requestlife":
                    string sender = content.GetProperty("sender_id").GetString();
                    foreach (JsonElement receiver in content.GetProperty("receiver_list").EnumerateArray())
                    {
                        string id = receiver.GetProperty("id").GetString();
                        if (cmd == "sendlife")
                        {
                            Add(lives, id, sender);
                            // A life sent answers the receiver's request.
                            List(requests, sender).Remove(id);
                        }
                        else
                        {
                            Add(requests, id, sender);
                        }
                    }
                    return Success("sent", null);
                case "checkgivelife":
                case "checkrequestlife":
                    List<string> senders = List(cmd == "checkgivelife" ? lives : requests, content.GetProperty("fbId").GetString());
                    return Success("ok", new Dictionary<string, object> { { "sender_list", senders } });
                case "takelife":
                    if (!List(lives, content.GetProperty("receiver_id").GetString()).Remove(content.GetProperty("sender_id").GetString()))
                    {
                        return Failure(ERROR_NO_LIFE, "no life from this friend");
                    }
                    return Success("taken", null);
                default:
                    return Failure(ERROR_REQUEST, "unknown cmd " + cmd);
            }
        }

        private static List<string> List(Dictionary<string, List<string>> table, string fbId)
        {
            List<string> list;
            if (!table.TryGetValue(fbId, out list))
            {
                list = new List<string>();
                table[fbId] = list;
            }
            return list;
        }

        // A friend is listed once until the life or the request is answered.
        private static void Add(Dictionary<string, List<string>> table, string fbId, string friendId)
        {
            List<string> list = List(table, fbId);
            if (!list.Contains(friendId))
            {
                list.Add(friendId);
            }
        }

        private static string Success(string msg, object content)
        {
            return JsonSerializer.Serialize(new Dictionary<string, object> { { "result", 1 }, { "msg", msg }, { "content", content } });
        }

        private static string Failure(int errorCode, string msg)
        {
            return JsonSerializer.Serialize(new Dictionary<string, object> { { "result", 0 }, { "msg", msg }, { "errorCode", errorCode } });
        }
    }
}
