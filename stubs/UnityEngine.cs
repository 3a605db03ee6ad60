// Stand-in for the Unity engine, which is not rebuilt: frames, coroutines, WWW over file:// and http:// URLs
// (read at once), and asset bundles, which here are zip archives whose entries are the assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class Object
    {
        public static void Destroy(Object obj)
        {
            // Components leave the frame list at once here, whereas Unity delays the actual
            // destruction until after the current Update loop.
            MonoBehaviour.behaviours.RemoveAll(b => b == obj || b.gameObject == obj);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public class TextAsset : Object
    {
        public readonly string text;

        public TextAsset(string text) => this.text = text;
    }

    public class GameObject : Object
    {
        public readonly string name;

        public GameObject(string name) => this.name = name;

        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T component = new T();
            component.gameObject = this;
            MonoBehaviour.behaviours.Add(component);
            component.Call("Awake");
            return component;
        }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class MonoBehaviour : Object
    {
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static int frame;
        private static double time;

        public GameObject gameObject { get; internal set; }
        private bool started;
        private Dictionary<IEnumerator, Func<bool>> routines = new Dictionary<IEnumerator, Func<bool>>();

        public void StartCoroutine(IEnumerator routine) => Step(routine);

        // Stand-in only: plays one frame of deltaTime game seconds, as the Unity player does.
        public static void PlayFrame(float deltaTime)
        {
            frame++;
            time += deltaTime;
            MonoBehaviour[] playing = behaviours.ToArray();
            foreach (MonoBehaviour behaviour in playing)
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            }
            foreach (MonoBehaviour behaviour in playing)
            {
                behaviour.Call("Update");
            }
            foreach (MonoBehaviour behaviour in playing)
            {
                foreach (KeyValuePair<IEnumerator, Func<bool>> routine in new List<KeyValuePair<IEnumerator, Func<bool>>>(behaviour.routines))
                {
                    if (routine.Value())
                    {
                        behaviour.Step(routine.Key);
                    }
                }
            }
        }

        internal void Call(string name)
        {
            MethodInfo method = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                if (method != null)
                {
                    method.Invoke(this, null);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        private void Step(IEnumerator routine)
        {
            routines.Remove(routine);
            try
            {
                if (!routine.MoveNext())
                {
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return;
            }
            WaitForSeconds wait = routine.Current as WaitForSeconds;
            WWW www = routine.Current as WWW;
            double resumeAt = time + (wait != null ? wait.seconds : 0);
            int yieldFrame = frame;
            routines[routine] = () => frame > yieldFrame && (www != null ? www.isDone : time >= resumeAt);
        }
    }

    public class WWW
    {
        private byte[] bytes;
        public readonly string error;

        public WWW(string url)
        {
            try
            {
                // The whole download happens inside the constructor, so isDone is true and
                // progress is 1 from the start. Unity's WWW downloads in the background and
                // reports progress as it goes.
                bytes = new WebClient().DownloadData(url);
            }
            catch (WebException e)
            {
                error = e.Message;
            }
        }

        public bool isDone => true;
        public float progress => 1f;
        public string text => Encoding.UTF8.GetString(bytes);
        public AssetBundle assetBundle => new AssetBundle(bytes);
    }

    public class AssetBundle : Object
    {
        private Dictionary<string, string> assets = new Dictionary<string, string>();

        internal AssetBundle(byte[] bytes)
        {
            using (ZipArchive zip = new ZipArchive(new MemoryStream(bytes)))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    using (StreamReader reader = new StreamReader(entry.Open()))
                    {
                        assets[Path.GetFileNameWithoutExtension(entry.Name)] = reader.ReadToEnd();
                    }
                }
            }
        }

        public Object LoadAsset(string name, Type type)
        {
            string text;
            // Only a TextAsset can come back here, whereas Unity's LoadAsset returns an asset of
            // any requested type.
            if (!type.IsAssignableFrom(typeof(TextAsset)) || !assets.TryGetValue(name, out text))
            {
                return null;
            }
            return new TextAsset(text);
        }

        /// <summary>
        /// The flag is ignored and the entries are cleared either way. In Unity, passing true also
        /// destroys the assets already loaded from the bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) => assets.Clear();
    }
}

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
    }
}
