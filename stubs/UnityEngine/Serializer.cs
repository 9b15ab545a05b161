// Stand-in for Unity's serializer (Unity engine): which fields Unity keeps, how Instantiate copies them and how a JSON data asset fills them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

namespace StandIn
{
    internal static class Serializer
    {
        // Unity stops nesting serializable classes at this depth.
        const int maxDepth = 10;
        static readonly Dictionary<Type, FieldInfo[]> fieldsOf = new Dictionary<Type, FieldInfo[]>();

        // The stand-ins' own types keep all their state (Unity keeps a built-in component's state whole).
        static bool IsStub(Type t) => t.Assembly == typeof(UnityEngine.Object).Assembly;

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static Type ElementOf(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        // The fields Unity serializes: public or [SerializeField] instance fields of serializable types,
        // up to the engine's base classes; of the stand-ins' own types, every field but [NonSerialized] ones.
        internal static FieldInfo[] Fields(Type type)
        {
            if (fieldsOf.TryGetValue(type, out FieldInfo[] found)) return found;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(UnityEngine.Object) && t != typeof(Component)
                && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (IsStub(t) || !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType)))
                        list.Add(f);
            return fieldsOf[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(UnityEngine.Object).IsAssignableFrom(t)) return true;
            if (t.IsArray || IsList(t))
            {
                Type e = ElementOf(t);
                return (!t.IsArray || t.GetArrayRank() == 1) && !e.IsArray && !IsList(e) && Serializable(e);
            }
            if (IsStub(t)) return t.IsValueType;
            return t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false)
                && !t.IsAbstract && !t.IsGenericTypeDefinition && !typeof(Delegate).IsAssignableFrom(t);
        }

        // Instantiate: copies the serialized fields; references to objects inside the cloned hierarchy
        // point at their clones.
        internal static void CopyFields(object from, object to, Dictionary<UnityEngine.Object, UnityEngine.Object> map, int depth = 0)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map, IsStub(f.DeclaringType), depth));
        }

        static object Copy(object v, Type declared, Dictionary<UnityEngine.Object, UnityEngine.Object> map, bool stub, int depth)
        {
            if (v == null) return stub ? null : Blank(declared, depth);
            if (v is UnityEngine.Object o)
                return o.destroyed ? null : map != null && map.TryGetValue(o, out UnityEngine.Object mine) ? mine : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType && IsStub(t)) return v;
            if (v is Array a)
            {
                Type e = t.GetElementType();
                Array copy = Array.CreateInstance(e, a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), e, map, stub, depth), i);
                return copy;
            }
            if (IsList(t))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) copy.Add(Copy(item, ElementOf(t), map, stub, depth));
                return copy;
            }
            if (stub && !Serializable(t))
                return t.Namespace == "System.Collections.Generic" ? Activator.CreateInstance(t, v) : v;
            if (depth >= maxDepth) return null;
            object made = Activator.CreateInstance(t, true);
            CopyFields(v, made, map, depth + 1);
            return made;
        }

        // What Unity's serializer leaves where a field is null: "", an empty array or list, a new
        // serializable object (filled the same way); a reference stays null.
        static object Blank(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t)) return Activator.CreateInstance(t);
            if (typeof(UnityEngine.Object).IsAssignableFrom(t) || depth >= maxDepth) return null;
            object made = Activator.CreateInstance(t, true);
            FillBlanks(made, depth + 1);
            return made;
        }

        static void FillBlanks(object target, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
                if (!IsStub(f.DeclaringType) && f.GetValue(target) == null) f.SetValue(target, Blank(f.FieldType, depth));
        }

        // A data asset: every key but "$type" names a serialized field and holds its value.
        internal static void FromJson(object target, JsonElement json, string where, int depth = 0)
        {
            FieldInfo[] fields = Fields(target.GetType());
            foreach (JsonProperty p in json.EnumerateObject())
            {
                if (p.Name == "$type") continue;
                FieldInfo f = Array.Find(fields, x => x.Name == p.Name);
                if (f == null) Debug.LogWarning("Resources/" + where + ": " + target.GetType().Name + " has no serialized field " + p.Name);
                else f.SetValue(target, Value(p.Value, f.FieldType, where, depth));
            }
            FillBlanks(target, depth);
        }

        static object Value(JsonElement e, Type t, string where, int depth)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return e.GetString();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            if (typeof(UnityEngine.Object).IsAssignableFrom(t))
            {
                // A data asset names each object reference by its Resources path and loads it
                // here. Unity's own assets refer to objects by asset identifiers instead. A path
                // that loads nothing only logs a warning and leaves the field null.
                UnityEngine.Object asset = Resources.Load(e.GetString(), t);
                if (asset == null) Debug.LogWarning("Resources/" + where + ": no " + t.Name + " at " + e.GetString());
                return asset;
            }
            if (t.IsArray || IsList(t))
            {
                Type el = ElementOf(t);
                var items = new List<object>();
                foreach (JsonElement item in e.EnumerateArray()) items.Add(Value(item, el, where, depth));
                IList made = t.IsArray ? Array.CreateInstance(el, items.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++)
                    if (t.IsArray) made[i] = items[i];
                    else made.Add(items[i]);
                return made;
            }
            // A class with no parameterless constructor is made without one, as Unity's serializer does.
            object obj = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            FromJson(obj, e, where, depth + 1);
            return obj;
        }
    }
}
