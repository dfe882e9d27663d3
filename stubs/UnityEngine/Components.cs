/*
 * Stand-in for UnityEngine's built-in components and assets, kept as records that the host and the
 * tests read: audio, animation, particles, renderers, sprites, textures (with a real PNG encoder
 * for the blank frame ReadPixels gives) and the camera. Sounds are reported as they play.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public bool isPlaying { get; private set; }
		/// <summary>The clips played as one-shots, the last one at the end.</summary>
		public List<AudioClip> OneShots = new List<AudioClip>();

		public void Play()
		{
			isPlaying = clip != null;
			if (clip != null) Engine.Report("music " + clip.name + (loop ? " (loop)" : ""));
		}
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip shot)
		{
			if (shot == null) return;
			OneShots.Add(shot);
			Engine.Report("sound " + shot.name);
		}
	}

	public class RuntimeAnimatorController : Object { }

	public class Animator : Behaviour
	{
		/// <summary>Lets the host deliver a clip's animation events when a trigger fires.</summary>
		public static Action<Animator, string> OnTrigger;
		public RuntimeAnimatorController runtimeAnimatorController;
		public Dictionary<string, bool> Bools = new Dictionary<string, bool>();
		public HashSet<string> Triggers = new HashSet<string>();

		public void SetBool(string name, bool value) { Bools[name] = value; }
		public bool GetBool(string name) { bool v; return Bools.TryGetValue(name, out v) && v; }
		public void SetTrigger(string name)
		{
			Triggers.Add(name);
			if (OnTrigger != null) OnTrigger(this, name);
		}
		public void ResetTrigger(string name) { Triggers.Remove(name); }
		/// <summary>
		/// Empty body: the stub ignores the state name, unlike Unity, which switches the animator
		/// to that state.
		/// </summary>
		public void Play(string stateName) { }
	}

	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
	}

	public class Material : Object { }

	public class Texture : Object
	{
		public int width, height;
	}

	public enum TextureFormat { RGB24 }

	public class Texture2D : Texture
	{
		internal byte[] png;

		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// The format and mipmap flags are ignored here, while Unity uses them to choose the
		/// texture's storage.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		/// <summary>There is no renderer, so the frame read is blank.</summary>
		public void ReadPixels(Rect source, int destX, int destY) { png = null; }
		/// <summary>
		/// Does nothing in this stub, while Unity uploads the pixel changes to the GPU.
		/// </summary>
		public void Apply() { }

		/// <summary>A valid PNG of the texture's size, black RGB pixels.</summary>
		public byte[] EncodeToPNG()
		{
			if (png != null) return png;
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + width * 3];
				for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
			}
			MemoryStream file = new MemoryStream();
			file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			BigEndian(header, 0, width);
			BigEndian(header, 4, height);
			header[8] = 8;
			header[9] = 2;
			Chunk(file, "IHDR", header);
			Chunk(file, "IDAT", raw.ToArray());
			Chunk(file, "IEND", new byte[0]);
			return file.ToArray();
		}

		static void BigEndian(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] b = new byte[12 + data.Length];
			BigEndian(b, 0, data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			Array.Copy(data, 0, b, 8, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			BigEndian(b, 8 + data.Length, (int)~crc);
			s.Write(b, 0, b.Length);
		}
	}

	public class Sprite : Object { }

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}
	public class SpriteRenderer : Renderer { }
	public class MeshRenderer : Renderer { }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		/// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.AllObjects())
					if (go.tag == "MainCamera" && go.activeInHierarchy)
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 at = transform.position;
			float aspect = (float)Screen.width / Screen.height;
			// Treats the camera as orthographic and unrotated, unlike Unity, which applies the
			// camera's projection and rotation.
			return new Vector3(at.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
				at.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, at.z + p.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			// The ray always points along world forward, unlike Unity, which follows the camera's
			// facing and projection.
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward);
		}
	}
}
