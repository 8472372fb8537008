// Stand-in for UnityEngine.JsonUtility, with Unity's rules: public fields and [SerializeField]
// private ones of [Serializable] classes and structs, arrays and lists; no dictionaries, no properties.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj) { return ToJson(obj, false); }
		/// <summary>
		/// The prettyPrint argument is ignored, so the output is always on one line; Unity's
		/// JsonUtility indents the JSON when prettyPrint is true.
		/// </summary>
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			var sb = new StringBuilder();
			WriteObject(sb, obj);
			return sb.ToString();
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
				object target = Activator.CreateInstance(type, true);
				ReadObject(doc.RootElement, target);
				return target;
			}
		}

		public static void FromJsonOverwrite(string json, object target)
		{
			using (JsonDocument doc = JsonDocument.Parse(json)) ReadObject(doc.RootElement, target);
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			var chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType) chain.Insert(0, t);
			foreach (Type t in chain)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Supported(f.FieldType))
						yield return f;
		}

		static bool Supported(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			// A jagged array or a list of lists passes this check, because the element type is
			// tested again in turn, so such a field is written and read here; Unity's serializer
			// skips nested container types, as it skips arrays of more than one dimension.
			if (t.IsArray) return t.GetArrayRank() == 1 && Supported(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Supported(t.GetGenericArguments()[0]);
			return typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static void WriteObject(StringBuilder sb, object obj)
		{
			sb.Append('{');
			bool first = true;
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				if (!first) sb.Append(',');
				first = false;
				sb.Append(JsonSerializer.Serialize(f.Name)).Append(':');
				WriteValue(sb, f.GetValue(obj), f.FieldType);
			}
			sb.Append('}');
		}

		static void WriteValue(StringBuilder sb, object v, Type type)
		{
			if (type == typeof(string)) sb.Append(JsonSerializer.Serialize((string)v ?? ""));
			else if (type == typeof(bool)) sb.Append((bool)v ? "true" : "false");
			else if (type.IsEnum) sb.Append(Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture));
			else if (type == typeof(float)) sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture));
			else if (type == typeof(double)) sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture));
			else if (type.IsPrimitive) sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
			else if (typeof(Object).IsAssignableFrom(type)) sb.Append("{\"instanceID\":" + (v is Object o && o ? o.GetInstanceID() : 0) + "}");
			else if (type.IsArray || typeof(IList).IsAssignableFrom(type))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				sb.Append('[');
				bool first = true;
				if (v != null)
					foreach (object item in (IEnumerable)v)
					{
						if (!first) sb.Append(',');
						first = false;
						WriteValue(sb, item, element);
					}
				sb.Append(']');
			}
			else WriteObject(sb, v ?? Activator.CreateInstance(type, true));
		}

		static void ReadObject(JsonElement e, object target)
		{
			foreach (FieldInfo f in Fields(target.GetType()))
				if (e.TryGetProperty(f.Name, out JsonElement value)) f.SetValue(target, ReadValue(value, f.FieldType, f.GetValue(target)));
		}

		static object ReadValue(JsonElement e, Type type, object current)
		{
			if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : current;
			if (type == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
			if (type.IsEnum) return Enum.ToObject(type, e.GetInt64());
			if (type.IsPrimitive) return Convert.ChangeType(e.GetDouble(), type, CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(type)) return current;
			if (type.IsArray || typeof(IList).IsAssignableFrom(type))
			{
				if (e.ValueKind != JsonValueKind.Array) return current;
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var items = new List<object>();
				foreach (JsonElement item in e.EnumerateArray()) items.Add(ReadValue(item, element, element.IsValueType ? Activator.CreateInstance(element) : null));
				if (type.IsArray)
				{
					Array a = Array.CreateInstance(element, items.Count);
					for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
					return a;
				}
				var list = (IList)Activator.CreateInstance(type);
				foreach (object item in items) list.Add(item);
				return list;
			}
			if (e.ValueKind != JsonValueKind.Object) return current;
			object obj = current ?? Activator.CreateInstance(type, true);
			ReadObject(e, obj);
			return obj;
		}
	}
}
