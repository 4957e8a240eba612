// Stand-in for Unity's JsonUtility (its field rules, handed to Newtonsoft.Json), Resources.Load of
// text files shipped in a Resources folder beside the program, and the Android Java bridge, which
// here only logs each Java call it would make.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            // A top-level array, list or primitive is written as Newtonsoft.Json writes it, unlike
            // Unity's JsonUtility, which serializes only a class or struct object at top level.
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite, settings); }

        /// <summary>Unity's rules: public or [SerializeField] fields, not [NonSerialized], readonly,
        /// properties, DateTime, dictionaries, delegates or engine objects.</summary>
        class UnityFieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var types = new List<Type>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType) types.Insert(0, t);
                return types.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .Where(Serialized).Cast<MemberInfo>().ToList();
            }
            static bool Serialized(FieldInfo f)
            {
                Type t = f.FieldType;
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) return false;
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) return false;
                bool dictionary = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>);
                return t != typeof(DateTime) && !dictionary && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t);
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                p.Ignored = false;
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type type)
            {
                JsonObjectContract c = base.CreateObjectContract(type);
                if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                {
                    c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(type);
                    c.DefaultCreatorNonPublic = false;
                }
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(type))
                {
                    c.OnSerializingCallbacks.Add((o, context) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    c.OnDeserializedCallbacks.Add((o, context) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return c;
            }
        }
    }

    public static class Resources
    {
        /// <summary>Loads a text file from the Resources folder beside the running program.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            // Only TextAsset loads here, and any other type gives null, unlike Unity, which loads
            // any asset type found under a Resources folder.
            if (typeof(T) != typeof(TextAsset) || !Directory.Exists(folder)) return null;
            string file = Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault();
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } as T;
        }
    }

    public class AndroidJavaObject
    {
        readonly string className;
        internal AndroidJavaObject(string className, bool created) { this.className = className; }
        public AndroidJavaObject(string className, params object[] args) : this(className, true)
        {
            Debug.Log("Java: new " + className + "(" + Describe(args) + ")");
        }
        public void Call(string methodName, params object[] args) { Log(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { Log(methodName, args); return Result<T>(); }
        public T CallStatic<T>(string methodName, params object[] args) { Log(methodName, args); return Result<T>(); }

        void Log(string methodName, object[] args) { Debug.Log("Java: " + className + "." + methodName + "(" + Describe(args) + ")"); }
        /// <summary>
        /// No Java runs here: a result is default(T), so a Java string comes back null and an int
        /// 0, and an object result is a new logging wrapper of the caller's own class name.
        /// </summary>
        T Result<T>() { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className, false) : default(T); }
        static string Describe(object[] args)
        {
            return string.Join(", ", args.Select(a => a is AndroidJavaObject j ? j.className : a == null ? "null" : a.ToString()));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, false) { }
    }
}
