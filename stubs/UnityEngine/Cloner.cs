// Stand-in for the Unity engine's Instantiate: clones a hierarchy with its components' serialized
// field values, pointing references inside the clone at the clone's own objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		static readonly Assembly engineAssembly = typeof(Object).Assembly;

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? ((Component)original).gameObjectRef;
			var map = new Dictionary<Object, Object>();
			var made = new List<GameObject>();
			GameObject copy = Make(src, null, map, made);
			copy.name = src.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			if (position.HasValue) copy.transform.localPosition = position.Value;
			if (rotation.HasValue) copy.transform.localRotation = rotation.Value;
			Engine.AddRoot(copy);
			foreach (var g in made)
				if (g.activeInHierarchy)
					foreach (var c in g.components.ToArray()) Engine.Awaken(c);
			return original is GameObject ? copy : map[original];
		}

		static GameObject Make(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			var g = new GameObject(src.name);
			Engine.RemoveRoot(g);
			g.tag = src.tag; g.layer = src.layer; g.activeFlag = src.activeFlag;
			var t = g.transform;
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			if (parent != null) { t.parentRef = parent; parent.children.Add(t); }
			map[src] = g; map[src.transform] = t;
			made.Add(g);
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObjectRef = g;
				g.components.Add(nc);
				map[c] = nc;
			}
			foreach (var ch in src.transform.children) if (!ch.destroyed) Make(ch.gameObjectRef, t, map, made);
			return g;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
			for (var t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engineType = t.Assembly == engineAssembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					var v = f.GetValue(from);
					if (!engineType && !Serializable(f.FieldType)) continue;
					f.SetValue(to, Remap(v, map));
				}
			}
		}

		internal static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (v is Array a && a.Rank == 1)
			{
				var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
				return na;
			}
			// Arrays of more than one dimension are copied here, though Unity does not serialize
			// them.
			if (v is Array) return ((Array)v).Clone();
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(v.GetType());
				foreach (var x in l) nl.Add(Remap(x, map));
				return nl;
			}
			// An instance of a [Serializable] class is handed over as is, so the original and the
			// clone share it; Unity gives the clone its own copy.
			return v;
		}
	}
}
