// Stand-in for the Unity engine's built-in components: Transform (positions without rotation), and the
// placeholders for colliders, animations, audio and cameras, which play nothing and remember what they were asked.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return mParent; }
			set
			{
				Vector3 world = position;
				if ((object)mParent != null) mParent.children.Remove(this);
				mParent = value;
				if ((object)value != null) value.children.Add(this);
				position = world;
				Engine.Refresh(gameObject);
			}
		}

		public Vector3 position
		{
			get { return (object)mParent == null ? localPosition : mParent.TransformPoint(localPosition); }
			set { localPosition = (object)mParent == null ? value : mParent.InverseTransformPoint(value); }
		}

		public Transform Find(string name)
		{
			foreach (Transform t in children)
			{
				if (t.name == name) return t;
			}
			return null;
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = Vector3.Scale(localScale, p) + localPosition;
			return (object)mParent == null ? local : mParent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = ((object)mParent == null ? p : mParent.InverseTransformPoint(p)) - localPosition;
			return new Vector3(Div(q.x, localScale.x), Div(q.y, localScale.y), Div(q.z, localScale.z));
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size;
	}

	public struct RaycastHit
	{
		public Vector3 point;
	}

	/// <summary>Plays no clips: it remembers the last one asked for, and is never playing.</summary>
	public class Animation : Behaviour
	{
		public string lastPlayed;

		public bool isPlaying { get { return false; } }

		public bool Play(string clip)
		{
			lastPlayed = clip;
			return true;
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	/// <summary>Makes no sound: it remembers whether it was asked to play and the last one-shot clip. With a
	/// clip it plays when it wakes, as Unity's playOnAwake.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public bool isPlaying;
		public AudioClip lastShot;

		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { lastShot = clip; }
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 1f;

		public static Camera main { get { return (Camera)FindObjectOfType(typeof(Camera)); } }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			return new Vector3(p.x + Screen.width / 2f, p.y + Screen.height / 2f, p.z);
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
	}

	public class TextAsset : Object
	{
		public byte[] bytes;
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public RequireComponent(Type type) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menu) { }
	}
}
