// Stand-in for the Unity engine (UnityEngine): Transform (hierarchy, local and world placement) and
// the deep copy that Object.Instantiate makes of a GameObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		// The world placement stays, as in Unity.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform == value)
				{
					return;
				}
				bool wasActive = gameObject.activeInHierarchy;
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Vector3 worldScale = lossyScale;
				if (parentTransform != null)
				{
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null)
				{
					value.children.Add(this);
				}
				position = worldPosition;
				rotation = worldRotation;
				localScale = value == null ? worldScale : Divide(worldScale, value.lossyScale);
				EngineHost.HierarchyActivityChanged(gameObject, wasActive);
			}
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localRotation * Vector3.Scale(localScale, point) + localPosition;
			return parentTransform == null ? p : parentTransform.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
			return Divide(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
		}

		public void LookAt(Transform target) { rotation = Quaternion.LookRotation(target.position - position); }

		private static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}

		internal void AttachRaw(Transform parent)
		{
			parentTransform = parent;
			parent.children.Add(this);
		}
	}

	// Object.Instantiate of a GameObject: copies the tree and each component's serialized fields
	// (public ones); references to objects inside the copied tree point into the copy.
	internal static class Cloner
	{
		internal static Object Clone(GameObject original, Object wanted)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(original, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			clone.name = original.name + "(Clone)";
			clone.transform.localPosition = original.transform.position;
			clone.transform.localRotation = original.transform.rotation;
			if (clone.activeInHierarchy)
			{
				EngineHost.HierarchyActivityChanged(clone, false);
			}
			return map[wanted];
		}

		private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, true);
			copy.SetActiveRaw(source.activeSelf);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
				if (c is Behaviour)
				{
					((Behaviour)cc).isEnabled = ((Behaviour)c).isEnabled;
				}
			}
			foreach (Transform child in source.transform.children)
			{
				CloneTree(child.gameObject, map).transform.AttachRaw(copy.transform);
			}
			return copy;
		}

		private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				// Engine components keep all their state; scripts only what Unity serializes.
				bool engineType = t.Namespace == "UnityEngine";
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || (!engineType && !f.IsPublic))
					{
						continue;
					}
					object value;
					if (TryCopy(f.GetValue(source), map, out value))
					{
						f.SetValue(target, value);
					}
				}
			}
		}

		private static bool TryCopy(object value, Dictionary<Object, Object> map, out object result)
		{
			result = value;
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return true;
			}
			if (value is Object)
			{
				Object mapped;
				if (map.TryGetValue((Object)value, out mapped))
				{
					result = mapped;
				}
				return true;
			}
			Type type = value.GetType();
			if (type.IsArray && type.GetArrayRank() == 1)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					object item;
					if (!TryCopy(source.GetValue(i), map, out item))
					{
						return false;
					}
					copy.SetValue(item, i);
				}
				result = copy;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object element in (IList)value)
				{
					object item;
					if (!TryCopy(element, map, out item))
					{
						return false;
					}
					copy.Add(item);
				}
				result = copy;
				return true;
			}
			if (type.Assembly == typeof(Object).Assembly && type.IsDefined(typeof(SerializableAttribute), false))
			{
				result = Activator.CreateInstance(type, true);
				CopyFields(value, result, map);
				return true;
			}
			return false;
		}
	}
}
