// Stand-in for the copying behind Unity's Object.Instantiate. A GameObject (or a Component's
// GameObject) is copied with its children and components. Engine components copy all their state;
// the game's scripts copy what Unity serializes (public and [SerializeField] fields, no delegates);
// [Serializable] classes, arrays and lists are copied deeply; references into the copied hierarchy
// point at the copy, other references stay.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050 // Unity's own rules use the [Serializable] and [NonSerialized] marks.

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Assembly Engine = typeof(Object).Assembly;
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				var copy = (Object)Create(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}

			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyTree(source, null, map, pairs);
			foreach (var pair in pairs)
			{
				CopyFields(pair.Key, pair.Value, map);
			}
			root.name = source.name + "(Clone)";
			root.transform.localPosition = position ?? source.transform.position;
			root.transform.localRotation = rotation ?? source.transform.rotation;
			if (root.activeSelf)
			{
				Host.Activate(root);
			}
			return (Object)map[original];
		}

		// New objects and components for the hierarchy, mapped from the originals; no lifecycle yet.
		static GameObject CopyTree(GameObject src, GameObject parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(src.name, false);
			go.tag = src.tag;
			go.layer = src.layer;
			go.isStatic = src.isStatic;
			go._activeSelf = src.activeSelf;
			map[src] = go;
			foreach (Component c in src.components)
			{
				if (!c.destroyed)
				{
					var copy = (Component)Create(c.GetType());
					go.Attach(copy);
					map[c] = copy;
					pairs.Add(new KeyValuePair<Component, Component>(c, copy));
					Host.Track(copy);
				}
			}
			if (parent != null)
			{
				go.transform.AttachCopy(parent.transform);
			}
			foreach (Transform child in src.transform.children)
			{
				CopyTree(child.gameObject, go, map, pairs);
			}
			return go;
		}

		static object Create(Type t)
		{
			object o = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
				? RuntimeHelpers.GetUninitializedObject(t)
				: Activator.CreateInstance(t, true);
			if (o is Object u && u.id == 0)
			{
				u.id = Object.NextId();
			}
			return o;
		}

		// Copies field by field, walking the class and its bases.
		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == Engine;
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsNotSerialized || (!engine && !Serialized(f)))
					{
						continue;
					}
					f.SetValue(dst, Copy(f.GetValue(src), map));
				}
			}
		}

		// What Unity serializes in the game's own classes.
		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly)
			{
				return false;
			}
			if (!f.IsPublic)
			{
				bool marked = false;
				foreach (CustomAttributeData a in f.CustomAttributes)
				{
					marked |= a.AttributeType.Name == "SerializeField";
				}
				if (!marked)
				{
					return false;
				}
			}
			return SerializableType(f.FieldType);
		}

		static bool SerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				// Only the element type is checked, so a jagged array such as int[][] passes here,
				// and so does a List of Lists in the next test. Unity instead leaves nested
				// containers unserialized.
				return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
			}
			if (t.IsGenericType)
			{
				return t.GetGenericTypeDefinition() == typeof(List<>) && SerializableType(t.GetGenericArguments()[0]);
			}
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface)
			{
				return false;
			}
			return t.Assembly == Engine || (t.IsSerializable && t.Assembly != typeof(object).Assembly);
		}

		static object Copy(object v, Dictionary<object, object> map)
		{
			if (v == null)
			{
				return null;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate)
			{
				return v;
			}
			object mapped;
			if (map.TryGetValue(v, out mapped))
			{
				return mapped;
			}
			if (v is Object)
			{
				return v;
			}
			if (v is Array a)
			{
				if (a.Rank != 1)
				{
					return a.Clone();
				}
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++)
				{
					na.SetValue(Copy(a.GetValue(i), map), i);
				}
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				map[v] = list;
				foreach (object item in (IList)v)
				{
					list.Add(Copy(item, map));
				}
				return list;
			}
			if (t.Assembly == Engine && t.IsValueType)
			{
				return v;
			}
			if (t.IsSerializable && t.Assembly != typeof(object).Assembly && !t.IsGenericType)
			{
				object c = Create(t);
				if (!t.IsValueType)
				{
					// The copy is recorded, so every reference to one [Serializable] object keeps
					// pointing at a single shared copy; lists and arrays are recorded the same
					// way. Unity serializes these inline, so each field of its clone gets its own
					// copy.
					map[v] = c;
				}
				CopyFields(v, c, map);
				return c;
			}
			// Other objects are not copied. For example, a Dictionary held by an engine object
			// stays shared, so a Material's clone shares its colour table with the original,
			// whereas Unity's clone is independent.
			return v;
		}
	}
}
