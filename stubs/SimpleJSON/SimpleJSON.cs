// Stand-in for the SimpleJSON node library (JSONNode, JSONClass, JSONArray, JSONData), with the
// behaviours the game's scripts rely on: a missing key reads as null-equal and is created when
// written to, As* read 0 or false from a missing or non-numeric value. Parsing is handed to
// Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public class JSONNode
    {
        public virtual JSONNode this[string key] { get { return null; } set { } }
        public virtual JSONNode this[int index] { get { return null; } set { } }
        public virtual int Count { get { return 0; } }
        public virtual string Value { get { return ""; } set { } }
        public virtual void Add(JSONNode item) { }

        public virtual int AsInt
        {
            get { double v; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? (int)v : 0; }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }
        public virtual float AsFloat
        {
            get { return (float)AsDouble; }
            set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        public virtual double AsDouble
        {
            get { double v; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0; }
            set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
        }
        public virtual bool AsBool
        {
            get { bool v; return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value); }
            set { Value = value ? "true" : "false"; }
        }

        public static implicit operator JSONNode(string s) { return new JSONData(s); }
        public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }
        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null && (a is JSONLazyCreator || ReferenceEquals(a, null))) return true;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }

        internal virtual JToken ToToken() { return JValue.CreateNull(); }
        public override string ToString() { return ToToken().ToString(Newtonsoft.Json.Formatting.None); }

        public static JSONNode Parse(string json) { return From(JToken.Parse(json)); }

        internal static JSONNode From(JToken t)
        {
            if (t is JObject)
            {
                var c = new JSONClass();
                foreach (var p in (JObject)t) c[p.Key] = From(p.Value);
                return c;
            }
            if (t is JArray)
            {
                var a = new JSONArray();
                foreach (var e in (JArray)t) a.Add(From(e));
                return a;
            }
            var v = (JValue)t;
            var d = new JSONData(v.Value == null ? "" : Convert.ToString(v.Value, CultureInfo.InvariantCulture));
            if (v.Type == JTokenType.Boolean) d.Value = (bool)v.Value ? "true" : "false";
            d.kind = v.Type;
            return d;
        }
    }

    public class JSONClass : JSONNode
    {
        readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();
        public override JSONNode this[string key]
        {
            get { JSONNode n; return dict.TryGetValue(key, out n) ? n : new JSONLazyCreator(this, key); }
            set { dict[key] = value; }
        }
        public override int Count { get { return dict.Count; } }
        public IEnumerable<string> Keys { get { return dict.Keys; } }
        internal override JToken ToToken()
        {
            var o = new JObject();
            foreach (var p in dict) o[p.Key] = p.Value.ToToken();
            return o;
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> list = new List<JSONNode>();
        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < list.Count ? list[index] : new JSONLazyCreator(this, null); }
            // Setting an index outside the list throws here, where SimpleJSON appends the value to
            // the array instead.
            set { list[index] = value; }
        }
        public override int Count { get { return list.Count; } }
        public override void Add(JSONNode item) { list.Add(item); }
        internal override JToken ToToken() { return new JArray(list.Select(n => n.ToToken())); }
    }

    public class JSONData : JSONNode
    {
        string data;
        internal JTokenType kind = JTokenType.String;
        public JSONData(string s) { data = s; }
        public override string Value { get { return data; } set { data = value; kind = JTokenType.String; } }
        public override int AsInt { get { return base.AsInt; } set { base.AsInt = value; kind = JTokenType.Integer; } }
        public override double AsDouble { get { return base.AsDouble; } set { base.AsDouble = value; kind = JTokenType.Float; } }
        public override float AsFloat { get { return base.AsFloat; } set { base.AsFloat = value; kind = JTokenType.Float; } }
        public override bool AsBool { get { return base.AsBool; } set { base.AsBool = value; kind = JTokenType.Boolean; } }
        internal override JToken ToToken()
        {
            switch (kind)
            {
                case JTokenType.Integer: case JTokenType.Float: return new JValue(AsDouble);
                case JTokenType.Boolean: return new JValue(AsBool);
                default: return new JValue(data);
            }
        }
    }

    /// <summary>What a missing key reads as: equal to null, and made real in its parent when a
    /// value is written to it.</summary>
    internal class JSONLazyCreator : JSONNode
    {
        readonly JSONNode parent;
        readonly string key;
        JSONData made;
        public JSONLazyCreator(JSONNode parent, string key) { this.parent = parent; this.key = key; }
        JSONData Make()
        {
            if (made == null) { made = new JSONData(""); if (key != null) parent[key] = made; else parent.Add(made); }
            return made;
        }
        /// <summary>
        /// Only the string indexer chains on a missing node here: an int index falls to the base
        /// and gives null, where SimpleJSON returns another lazy node that makes an array when
        /// written.
        /// </summary>
        public override JSONNode this[string k]
        {
            get { return new JSONLazyCreator(this, k); }
            set { var c = new JSONClass(); c[k] = value; if (key != null) parent[key] = c; else parent.Add(c); }
        }
        public override string Value { get { return made == null ? "" : made.Value; } set { Make().Value = value; } }
        /// <summary>
        /// Reading AsInt, AsDouble, AsFloat or AsBool here returns 0 or false and leaves the parent
        /// unchanged, whereas SimpleJSON's lazy creator writes that default value into the parent
        /// under the key when it is read.
        /// </summary>
        public override int AsInt { get { return base.AsInt; } set { Make().AsInt = value; } }
        public override double AsDouble { get { return base.AsDouble; } set { Make().AsDouble = value; } }
        public override float AsFloat { get { return base.AsFloat; } set { Make().AsFloat = value; } }
        public override bool AsBool { get { return made != null && base.AsBool; } set { Make().AsBool = value; } }
    }
}
