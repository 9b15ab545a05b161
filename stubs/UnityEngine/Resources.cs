// Stand-in for UnityEngine.Resources (Unity engine): data assets from Resources/<path>.json in the output folder, prefabs the host registered; one path always gives the same object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using StandIn;

namespace UnityEngine
{
    public sealed class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void Register(string path, Object asset) => assets[path] = asset;

        public static Object Load(string path)
        {
            if (assets.TryGetValue(path, out Object found)) return found;
            string file = Path.Combine(Folder, path + ".json");
            if (!File.Exists(file)) return null;
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
            string typeName = doc.RootElement.GetProperty("$type").GetString();
            var asset = (Object)Activator.CreateInstance(TypeNamed(typeName)
                ?? throw new InvalidDataException("Resources/" + path + ".json: no ScriptableObject type " + typeName));
            asset.name = Path.GetFileName(path);
            assets[path] = asset;
            Serializer.FromJson(asset, doc.RootElement, path);
            return asset;
        }

        // A component type gives that component of a prefab.
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = Load(path);
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        // Every asset of type T in that folder and below.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string prefix = path.TrimEnd('/');
            string dir = Path.Combine(Folder, prefix);
            if (Directory.Exists(dir))
                foreach (string file in Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories))
                    Load(Path.ChangeExtension(Path.GetRelativePath(Folder, file), null).Replace(Path.DirectorySeparatorChar, '/'));
            var keys = new List<string>(assets.Keys);
            keys.Sort(StringComparer.Ordinal);
            var found = new List<T>();
            foreach (string key in keys)
                if ((prefix == "" || key.StartsWith(prefix + "/")) && assets[key] is T t && t != null) found.Add(t);
            return found.ToArray();
        }

        // The loaded objects of type T: assets, prefabs and scene objects, inactive ones too.
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            // Only the ScriptableObjects made so far and the objects Engine.EveryObject yields,
            // with their components, are searched here. Unity also returns other loaded assets
            // such as textures and materials, which this stub finds only if they are among those.
            var found = new List<T>();
            foreach (ScriptableObject s in ScriptableObject.all)
                if (s is T t && t != null) found.Add(t);
            foreach (GameObject go in Engine.EveryObject())
            {
                if (go is T g) found.Add(g);
                foreach (Component c in go.components)
                    if (c is T t) found.Add(t);
            }
            return found.ToArray();
        }

        // A ScriptableObject class by name, in the loaded assemblies or else in the ones they reference.
        static Type TypeNamed(string name)
        {
            if (types.TryGetValue(name, out Type found)) return found;
            for (int pass = 0; pass < 2; pass++)
            {
                if (pass == 1)
                    foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                        foreach (AssemblyName r in a.GetReferencedAssemblies())
                            try { Assembly.Load(r); } catch (IOException) { }
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type t = a.GetType(name);
                    if (t != null && typeof(ScriptableObject).IsAssignableFrom(t)) return types[name] = t;
                }
            }
            return null;
        }
    }
}
