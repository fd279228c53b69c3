// Stand-in for Unity's maths, renderer, camera, screen, input and physics types (UnityEngine). Not Unity and no
// renderer: objects keep their colours and text, and the host prints them. The camera is orthographic, taps are
// ray-cast along z against the boxes of enabled colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Value types plus an orthographic camera that maps points by its position, and a Raycast that
	/// tests the ray's origin in x and y against collider shapes.
	/// </summary>
	public struct Vector2
	{
		public float x, y;
		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}
		public static implicit operator Vector2 (Vector3 v) => new Vector2 (v.x, v.y);
		public override bool Equals (object o) => o is Vector2 v && x == v.x && y == v.y;
		public override int GetHashCode () => HashCode.Combine (x, y);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
		public static implicit operator Vector3 (Vector2 v) => new Vector3 (v.x, v.y, 0);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color (float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public class Material : Object
	{
		public Color color = new Color (1, 1, 1, 1);
		internal GameObject owner;
	}

	public class Renderer : Component
	{
		internal Material mat;
		/// <summary>Each renderer has its own material, white and opaque at first.</summary>
		public Material material => mat ??= new Material { owner = gameObject };
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public int sortingOrder;
		public Color color = new Color (1, 1, 1, 1);
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class Texture2D : Object
	{
		readonly Color[] pixels;
		public int width { get; }
		public int height { get; }
		public Texture2D (int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}
		public void SetPixel (int x, int y, Color color) => pixels [y * width + x] = color;
		public Color GetPixel (int x, int y) => pixels [y * width + x];
	}

	public class Sprite : Object
	{
		/// <summary>
		/// This stub ignores the texture, rect and pivot and returns an empty sprite, unlike Unity,
		/// which builds the sprite from them.
		/// </summary>
		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot) => new Sprite ();
	}

	public class Camera : Component
	{
		public Color backgroundColor;
		public float orthographicSize = 5;

		public static Camera main => Object.FindObjectsOfType<Camera> ().FirstOrDefault (c => c.gameObject.tag == "MainCamera");

		float pixelsPerUnit => Screen.height / (2 * orthographicSize);

		public Vector3 WorldToScreenPoint (Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3 ((p.x - c.x) * pixelsPerUnit + Screen.width / 2f, (p.y - c.y) * pixelsPerUnit + Screen.height / 2f, p.z - c.z);
		}

		public Ray ScreenPointToRay (Vector3 s)
		{
			Vector3 c = transform.position;
			return new Ray (new Vector3 ((s.x - Screen.width / 2f) / pixelsPerUnit + c.x, (s.y - Screen.height / 2f) / pixelsPerUnit + c.y, c.z), new Vector3 (0, 0, 1));
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 640;
		public static int height { get; private set; } = 960;
		public static void SetResolution (int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Input
	{
		internal static bool down;
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetMouseButtonDown (int button) => down && button == 0;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray (Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		/// <summary>Finds the enabled collider of an active object on the mask whose box holds the ray's point.</summary>
		public static bool Raycast (Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			// This stub ignores maxDistance and the ray's direction and takes the first matching
			// collider found, not the nearest hit as Unity does.
			Collider c = Object.FindObjectsOfType<Collider> ().FirstOrDefault (c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 && c.Holds (ray.origin));
			hit = new RaycastHit { collider = c };
			return c != null;
		}
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		internal abstract bool Holds (Vector3 p);
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3 (1, 1, 1);
		internal override bool Holds (Vector3 p)
		{
			Vector3 c = transform.position, s = transform.localScale;
			return Math.Abs (p.x - c.x) <= size.x * s.x / 2 && Math.Abs (p.y - c.y) <= size.y * s.y / 2;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override bool Holds (Vector3 p)
		{
			Vector3 d = p - transform.position;
			float r = radius * transform.localScale.x;
			return d.x * d.x + d.y * d.y <= r * r;
		}
	}

	/// <summary>Layer names take numbers in the order they are first asked for, after Default (0).</summary>
	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default" };

		public static int NameToLayer (string layerName)
		{
			// Here an unknown name is added and numbered, unlike Unity, which returns -1 for an
			// undefined layer name.
			if (!names.Contains (layerName)) {
				names.Add (layerName);
			}
			return names.IndexOf (layerName);
		}

		public static int GetMask (params string[] layerNames) => layerNames.Aggregate (0, (mask, n) => mask | 1 << NameToLayer (n));
	}
}
