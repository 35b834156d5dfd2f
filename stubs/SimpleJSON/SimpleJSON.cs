// Stand-in for the SimpleJSON library, over System.Text.Json: JSON.Parse gives a node tree; a missing key
// (or index) gives an empty node that compares equal to null, so chained look-ups never throw.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        private static readonly JsonDocumentOptions s_options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        public static JSONNode Parse(string text)
        {
            try
            {
                return new JSONNode(JsonNode.Parse(text ?? string.Empty, null, s_options));
            }
            catch (JsonException)
            {
                return new JSONNode(null);
            }
        }
    }

    public class JSONNode
    {
        private readonly JsonNode m_node;

        internal JSONNode(JsonNode node) { m_node = node; }

        public JSONNode this[string key]
        {
            get
            {
                JsonObject obj = m_node as JsonObject;
                JsonNode child;
                return new JSONNode(obj != null && obj.TryGetPropertyValue(key, out child) ? child : null);
            }
        }

        public JSONNode this[int index]
        {
            get
            {
                JsonArray array = m_node as JsonArray;
                return new JSONNode(array != null && index >= 0 && index < array.Count ? array[index] : null);
            }
        }

        // A string's text, a number's or bool's literal, the JSON text of an object or array; null when missing.
        public string Value
        {
            get
            {
                if (m_node == null)
                    return null;
                JsonValue value = m_node as JsonValue;
                string text;
                if (value != null && value.TryGetValue(out text))
                    return text;
                return m_node.ToJsonString();
            }
        }

        public IEnumerable<JSONNode> Childs
        {
            get
            {
                if (m_node is JsonArray)
                    return ((JsonArray)m_node).Select(child => new JSONNode(child)).ToList();
                if (m_node is JsonObject)
                    return ((JsonObject)m_node).Select(pair => new JSONNode(pair.Value)).ToList();
                return new List<JSONNode>();
            }
        }

        public static implicit operator string(JSONNode node)
        {
            return ReferenceEquals(node, null) ? null : node.Value;
        }

        // A missing node and a JSON null equal null.
        public static bool operator ==(JSONNode a, object b)
        {
            JSONNode other = b as JSONNode;
            bool aNull = ReferenceEquals(a, null) || a.m_node == null;
            if (ReferenceEquals(b, null) || !ReferenceEquals(other, null))
            {
                bool bNull = ReferenceEquals(other, null) || other.m_node == null;
                if (aNull || bNull)
                    return aNull && bNull;
                // Two nodes are equal here when their JSON content matches, and a node equals a
                // string with the same text. In SimpleJSON, == compares references, and only a
                // missing node equals null.
                return JsonNode.DeepEquals(a.m_node, other.m_node);
            }
            return !aNull && b is string && (string)b == a.Value;
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return m_node == null ? 0 : m_node.ToJsonString().GetHashCode();
        }

        public override string ToString()
        {
            return m_node == null ? string.Empty : m_node.ToJsonString();
        }
    }
}
