// Stand-in for Unity's engine (not the real engine): renderers, sprites, fonts, audio (which records
// what plays), gizmos (no-ops), WWW for local files and the Android bridge (which fails off Android).
using System;
using System.IO;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer { }

	public class Sprite : Object { }
	public class Font : Object { }
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public void Play() => Engine.Played(clip);
		public void PlayScheduled(double time) => Engine.Played(clip);
		public void Stop() { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1) => Engine.Played(clip);
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	/// <summary>Reads a local file (path or file:// URL) at once; bytes is null when it is missing.</summary>
	public class WWW
	{
		public bool isDone => true;
		public byte[] bytes { get; }
		public WWW(string url)
		{
			if (url.StartsWith("file://")) url = url.Substring(7);
			bytes = File.Exists(url) ? File.ReadAllBytes(url) : null;
		}
	}

	/// <summary>Off Android every Java bridge object fails to construct, as in Unity.</summary>
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args)
		{
			throw new Exception("AndroidJavaObject: Java is not available off Android (" + className + ")");
		}
		public T GetStatic<T>(string fieldName) => throw new NotSupportedException();
		public T CallStatic<T>(string methodName, params object[] args) => throw new NotSupportedException();
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
