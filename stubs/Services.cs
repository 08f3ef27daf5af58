// Stand-in for Unity's services that the scripts call: PlayerPrefs (kept in a file), Resources (files beside
// the program), Debug (standard output), Application, SceneManager (records the scene; no scene files), and
// WWW/WWWForm (sent to the host that the setting WWW_HOST names; without it, no network).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs { get { if (prefs == null) Load(); return prefs; } }

        internal static void Load()
        {
            prefs = new Dictionary<string, string>();
            if (File.Exists(file))
                foreach (var line in File.ReadAllLines(file).Where(l => l.Contains('\t')))
                    prefs[Uri.UnescapeDataString(line.Split('\t')[0])] = Uri.UnescapeDataString(line.Split('\t')[1]);
        }

        public static void Save()
        {
            File.WriteAllLines(file, Prefs.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { Prefs.Remove(key); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }

        public static void SetInt(string key, int v) { Prefs[key] = v.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float v) { Prefs[key] = v.ToString("R", CultureInfo.InvariantCulture); }
        public static void SetString(string key, string v) { Prefs[key] = v; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Prefs.TryGetValue(key, out var s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Prefs.TryGetValue(key, out var s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            return Prefs.TryGetValue(key, out var s) ? s : defaultValue;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>
        /// Only text from .xml or .txt files under Resources loads here; any other asset type gives
        /// null. Unity's Resources.Load also loads prefabs, textures and other assets.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            foreach (var ext in new[] { ".xml", ".txt" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset { name = path, text = File.ReadAllText(file) } as T;
            }
            return null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer, IPhonePlayer, Android }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            get
            {
                return RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer
                    : RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        // Unity writes PlayerPrefs when the game quits.
        public static void Quit() { PlayerPrefs.Save(); Host.quit = true; }
    }

    public class WWWForm
    {
        internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        public void AddField(string name, string value) { fields[name] = value; }
        public void AddField(string name, int value) { fields[name] = value.ToString(CultureInfo.InvariantCulture); }
    }

    // A web request. The setting WWW_HOST (e.g. http://127.0.0.1:8080) takes the place of the URL's scheme and
    // host, and the request is sent: GET, or POST of the form. Without it nothing leaves the machine: the request
    // ends at once with empty text and an error. A coroutine that yields it goes on once it is done. Dispose
    // stops a request still under way.
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        // Every request made, so that a test can wait for their answers.
        public static readonly List<WWW> sent = new List<WWW>();
        volatile bool done;
        public string text { get; private set; } = "";
        public string error { get; private set; }
        public bool isDone { get { return done; } }

        public WWW(string url, WWWForm form = null)
        {
            sent.Add(this);
            string host = Environment.GetEnvironmentVariable("WWW_HOST");
            if (string.IsNullOrEmpty(host))
            {
                error = "no network";
                done = true;
                return;
            }
            Send(host.TrimEnd('/') + new Uri(url).PathAndQuery, form);
        }

        async void Send(string address, WWWForm form)
        {
            try
            {
                var answer = form == null ? await client.GetAsync(address, cancel.Token) : await client.PostAsync(address, new FormUrlEncodedContent(form.fields), cancel.Token);
                text = await answer.Content.ReadAsStringAsync();
                if (!answer.IsSuccessStatusCode) error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            done = true;
        }

        public void Dispose() { cancel.Cancel(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;
        public static Scene GetActiveScene() { return active; }
        /// <summary>
        /// Only the name changes here and the current objects stay, unlike Unity, which unloads
        /// them and loads the new scene's objects.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            active = new Scene { name = sceneName };
            Debug.Log("scene: " + sceneName);
        }
    }
}
