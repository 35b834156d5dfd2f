// Stand-in for the Parse SDK (no Parse server here): a small local object store kept in
// <persistentDataPath>/parse.json ({ class: { objectId: { field: value } } }), worked on real
// System.Threading.Tasks on pool threads; cloud functions are logged with their parameters and always fail (there is
// no cloud code).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ParseClassNameAttribute : Attribute
    {
        public ParseClassNameAttribute(string className) { ClassName = className; }
        public string ClassName { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ParseFieldNameAttribute : Attribute
    {
        public ParseFieldNameAttribute(string fieldName) { FieldName = fieldName; }
        public string FieldName { get; private set; }
    }

    public class ParseException : Exception
    {
        public enum ErrorCode { OtherCause = -1, ObjectNotFound = 101 }

        public ParseException(ErrorCode code, string message) : base(message) { Code = code; }

        public ErrorCode Code { get; private set; }
    }

    public class ParseObject
    {
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();
        internal string ClassName;

        public ParseObject(string className) { ClassName = className; }

        protected ParseObject()
        {
            ParseClassNameAttribute attribute = GetType().GetCustomAttribute<ParseClassNameAttribute>();
            ClassName = attribute != null ? attribute.ClassName : GetType().Name;
        }

        public string ObjectId { get; set; }

        public object this[string key]
        {
            // Returns the value as stored, so a loaded object's fields come back as JsonNode
            // copies. The Parse SDK decodes fields to plain .NET values such as strings, numbers,
            // lists and dictionaries. TryGetValue converts a stored value to the wanted type.
            get { return m_values[key]; }
            set { m_values[key] = value; }
        }

        public bool TryGetValue<T>(string key, out T result)
        {
            result = default(T);
            object value;
            if (!m_values.TryGetValue(key, out value))
                return false;
            if (value is T)
            {
                result = (T)value;
                return true;
            }
            try
            {
                result = ParseStore.ToNode(value).Deserialize<T>();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        protected T GetProperty<T>(string propertyName)
        {
            T result;
            TryGetValue(FieldName(propertyName), out result);
            return result;
        }

        protected void SetProperty<T>(T value, string propertyName)
        {
            this[FieldName(propertyName)] = value;
        }

        private string FieldName(string propertyName)
        {
            PropertyInfo property = GetType().GetProperty(propertyName);
            ParseFieldNameAttribute attribute = property != null ? property.GetCustomAttribute<ParseFieldNameAttribute>() : null;
            return attribute != null ? attribute.FieldName : propertyName;
        }

        // A new object gets a fresh 10-character id and row; a preset id must name a stored row.
        public Task SaveAsync()
        {
            string path = ParseStore.FilePath;
            Dictionary<string, JsonNode> fields = m_values.ToDictionary(pair => pair.Key, pair => ParseStore.ToNode(pair.Value));
            return Task.Run(() => ParseStore.Use(path, true, root =>
            {
                JsonObject table = root[ClassName] as JsonObject;
                if (table == null)
                    root[ClassName] = table = new JsonObject();
                string now = DateTime.UtcNow.ToString("o");
                string id = ObjectId;
                JsonObject row;
                if (id == null)
                {
                    do { id = ParseStore.NewId(); } while (table.ContainsKey(id));
                    table[id] = row = new JsonObject { ["createdAt"] = now };
                }
                else
                {
                    row = table[id] as JsonObject;
                    if (row == null)
                        throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Object " + id + " not found in " + ClassName);
                }
                foreach (KeyValuePair<string, JsonNode> field in fields)
                    row[field.Key] = field.Value;
                row["updatedAt"] = now;
                ObjectId = id;
                return true;
            }));
        }

        public static ParseQuery<ParseObject> GetQuery(string className)
        {
            return new ParseQuery<ParseObject>(className);
        }

        internal void Load(string objectId, JsonObject row)
        {
            ObjectId = objectId;
            // createdAt and updatedAt are copied in here as ordinary fields, so they can be read
            // by key. The Parse SDK keeps them out of the field keys and exposes them as CreatedAt
            // and UpdatedAt.
            foreach (KeyValuePair<string, JsonNode> field in row)
                m_values[field.Key] = field.Value == null ? null : field.Value.DeepClone();
        }
    }

    public class ParseQuery<T> where T : ParseObject
    {
        private readonly string m_className;
        private readonly List<KeyValuePair<string, JsonNode>> m_equalTo = new List<KeyValuePair<string, JsonNode>>();
        private string m_orderByDescending;
        /// <summary>
        /// -1 means no limit in this stub, so a query without Limit returns every matching row. The
        /// Parse server returns at most 100 results when no limit is set.
        /// </summary>
        private int m_limit = -1;

        internal ParseQuery(string className) { m_className = className; }

        public ParseQuery<T> WhereEqualTo(string key, object value)
        {
            m_equalTo.Add(new KeyValuePair<string, JsonNode>(key, ParseStore.ToNode(value)));
            return this;
        }

        public ParseQuery<T> OrderByDescending(string key)
        {
            m_orderByDescending = key;
            return this;
        }

        public ParseQuery<T> Limit(int count)
        {
            m_limit = count;
            return this;
        }

        public Task<IEnumerable<T>> FindAsync()
        {
            string path = ParseStore.FilePath;
            return Task.Run(() => ParseStore.Use(path, false, root =>
            {
                JsonObject table = root[m_className] as JsonObject;
                IEnumerable<KeyValuePair<string, JsonNode>> rows = table != null ? table.ToList() : new List<KeyValuePair<string, JsonNode>>();
                rows = rows.Where(row => m_equalTo.All(condition => JsonNode.DeepEquals(row.Value[condition.Key], condition.Value)));
                if (m_orderByDescending != null)
                    rows = rows.OrderByDescending(row => row.Value[m_orderByDescending], ParseStore.ValueComparer);
                if (m_limit >= 0)
                    rows = rows.Take(m_limit);
                List<T> result = new List<T>();
                foreach (KeyValuePair<string, JsonNode> row in rows)
                {
                    T item = (T)Activator.CreateInstance(typeof(T), true);
                    item.ClassName = m_className;
                    item.Load(row.Key, (JsonObject)row.Value);
                    result.Add(item);
                }
                return (IEnumerable<T>)result;
            }));
        }
    }

    public static class ParseCloud
    {
        public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
        {
            Debug.Log("[Parse] cloud function " + name + " not available: " + string.Join(", ",
                parameters.Select(p => p.Key + "=" + (p.Value is string[] list ? string.Join(",", list) : p.Value))));
            return Task.Run<T>(new Func<T>(() => { throw new ParseException(ParseException.ErrorCode.OtherCause, "no cloud code"); }));
        }
    }

    internal static class ParseStore
    {
        private static readonly object s_lock = new object();
        private const string IdChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        internal static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "parse.json"); }
        }

        internal static readonly Comparer<JsonNode> ValueComparer = Comparer<JsonNode>.Create((a, b) =>
        {
            if (a == null || b == null)
                return (a == null ? 0 : 1) - (b == null ? 0 : 1);
            double x, y;
            if (a is JsonValue && b is JsonValue && a.AsValue().TryGetValue(out x) && b.AsValue().TryGetValue(out y))
                return x.CompareTo(y);
            return string.CompareOrdinal(a.ToString(), b.ToString());
        });

        internal static string NewId()
        {
            char[] id = new char[10];
            for (int i = 0; i < id.Length; i++)
                id[i] = IdChars[System.Random.Shared.Next(IdChars.Length)];
            return new string(id);
        }

        internal static JsonNode ToNode(object value)
        {
            JsonNode node = value as JsonNode;
            if (node != null)
                return node.DeepClone();
            return value == null ? null : JsonSerializer.SerializeToNode(value, value.GetType());
        }

        internal static R Use<R>(string path, bool write, Func<JsonObject, R> work)
        {
            lock (s_lock)
            {
                JsonObject root = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)) as JsonObject : null;
                if (root == null)
                    root = new JsonObject();
                R result = work(root);
                if (write)
                    File.WriteAllText(path, root.ToJsonString());
                return result;
            }
        }
    }
}
