// Stands in for the Parse SDK and the game's backend: ParseObject subclasses whose properties read
// and write fields named by [ParseFieldName], queries answered off the main thread from the
// records per class in a JSON file (ParseInitializeBehaviour.dataFile, from env var
// PARSE_DATA_FILE, default Parse/ParseData.json beside the build output).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse
{
    /// <summary>
    /// Subclasses must be registered and Awake must have loaded the records before any query.
    /// Objects are filled with the raw JSON fields, which properties deserialize on read.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ParseClassNameAttribute : Attribute
    {
        public string ClassName { get; }
        public ParseClassNameAttribute(string className) { ClassName = className; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ParseFieldNameAttribute : Attribute
    {
        public string FieldName { get; }
        public ParseFieldNameAttribute(string fieldName) { FieldName = fieldName; }
    }

    public class ParseException : Exception
    {
        public enum ErrorCode { ObjectNotFound = 101 }
        public ErrorCode Code { get; }
        public ParseException(ErrorCode code, string message) : base(message) { Code = code; }
    }

    public class ParseObject
    {
        internal static Dictionary<string, List<Dictionary<string, JsonElement>>> records;
        static readonly Dictionary<string, Type> subclasses = new Dictionary<string, Type>();
        readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public static void RegisterSubclass<T>() where T : ParseObject, new()
        {
            lock (subclasses) subclasses[ClassNameOf(typeof(T))] = typeof(T);
        }

        internal static string ClassNameOf(Type type)
        {
            return type.GetCustomAttribute<ParseClassNameAttribute>().ClassName;
        }

        internal static List<T> Find<T>() where T : ParseObject
        {
            string className = ClassNameOf(typeof(T));
            Type type;
            lock (subclasses)
                if (!subclasses.TryGetValue(className, out type)) throw new InvalidOperationException("Subclass " + className + " is not registered");
            if (records == null) throw new InvalidOperationException("Parse is not initialized");
            return (records.TryGetValue(className, out var list) ? list : new List<Dictionary<string, JsonElement>>()).Select(record =>
            {
                var obj = (T)Activator.CreateInstance(type);
                foreach (var field in record) obj.fields[field.Key] = field.Value;
                return obj;
            }).ToList();
        }

        protected T GetProperty<T>([CallerMemberName] string propertyName = null)
        {
            if (!fields.TryGetValue(FieldName(propertyName), out var value)) return default(T);
            return value is JsonElement json ? json.Deserialize<T>() : (T)value;
        }

        protected void SetProperty<T>(T value, [CallerMemberName] string propertyName = null)
        {
            // A set value stays in this object only, and nothing is saved back to the file.
            fields[FieldName(propertyName)] = value;
        }

        string FieldName(string propertyName)
        {
            return GetType().GetProperty(propertyName).GetCustomAttribute<ParseFieldNameAttribute>().FieldName;
        }
    }

    public class ParseQuery<T> where T : ParseObject
    {
        /// <summary>
        /// Every query returns all records of its class in file order, since this stub has no
        /// constraints.
        /// </summary>
        public Task<IEnumerable<T>> FindAsync()
        {
            return Task.Run(() => (IEnumerable<T>)ParseObject.Find<T>());
        }

        public Task<T> FirstAsync()
        {
            return Task.Run(() => ParseObject.Find<T>().FirstOrDefault() ?? throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No results matched the query."));
        }
    }

    public class ParseInitializeBehaviour : MonoBehaviour
    {
        public string dataFile = Environment.GetEnvironmentVariable("PARSE_DATA_FILE") ?? Path.Combine(AppContext.BaseDirectory, "Parse", "ParseData.json");

        void Awake()
        {
            ParseObject.records = JsonSerializer.Deserialize<Dictionary<string, List<Dictionary<string, JsonElement>>>>(File.ReadAllText(dataFile));
        }
    }
}
