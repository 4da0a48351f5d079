// Stand-in for the engine's built-in components and assets: AudioSource, AudioClip, AudioListener,
// ParticleSystem, Animator, Material, Texture, Camera, Collider, BoxCollider and Renderer. A plain
// stand-in: sound is printed, art is a blank placeholder. Not Unity.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A blank placeholder clip with a name and a length in seconds.
	/// </summary>
	public class AudioClip : Object
	{
		readonly float seconds;

		public AudioClip(string name, float length)
		{
			this.name = name;
			seconds = length;
		}

		public float length { get { return seconds; } }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	/// <summary>
	/// Plays for its clip's length. Play prints the clip and its volume with the listener's volume
	/// applied.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool playOnAwake = true;
		float stopTime = -1f;

		public bool isPlaying { get { return Time.time < stopTime; } }

		public void Play()
		{
			stopTime = Time.time + (clip == null ? 0f : clip.length);
			Debug.Log("audio: " + (clip == null ? "none" : clip.name) + " " + volume * AudioListener.volume);
		}

		public void Stop()
		{
			stopTime = -1f;
		}

		public void Pause()
		{
			stopTime = -1f;
		}
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
		}

		public bool GetBool(string name)
		{
			bool value;
			return bools.TryGetValue(name, out value) && value;
		}
	}

	public class Texture : Object
	{
	}

	/// <summary>
	/// A blank placeholder image of a given size.
	/// </summary>
	public class Texture2D : Texture
	{
		public int width;
		public int height;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			return offsets.TryGetValue(propertyName, out v) ? v : new Vector2(0f, 0f);
		}
	}

	/// <summary>
	/// Converts points one to one between the world and the screen.
	/// </summary>
	public class Camera : Behaviour
	{
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
	}

	/// <summary>
	/// The Engine sends OnBecameVisible and OnBecameInvisible when an enabled renderer on an active
	/// object starts or stops showing; every camera sees every renderer.
	/// </summary>
	public class Renderer : Component
	{
		public bool enabled = true;
	}
}
