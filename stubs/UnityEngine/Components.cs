// Stand-in for UnityEngine's built-in components (Unity cannot be had here): Rigidbody, Collider,
// the physics queries, Animation, AudioSource, Camera and Renderer. Nothing is drawn or heard:
// sounds are printed.
using System.Collections.Generic;

namespace UnityEngine {
	[System.Flags]
	public enum RigidbodyConstraints {
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	/// <summary>
	/// The engine moves it every fixed step by its velocity, under gravity (Engine.MoveBodies).
	/// </summary>
	public class Rigidbody : Component {
		public Vector3 velocity;
		public RigidbodyConstraints constraints;
		internal bool grounded;
	}

	/// <summary>
	/// A box of the given size around its object.
	/// </summary>
	public class Collider : Component {
		public Vector3 size;
		public bool isTrigger;

		public Bounds bounds { get { return new Bounds(transform.position, size * 0.5f); } }
	}

	public struct Bounds {
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 extents) {
			this.center = center;
			this.extents = extents;
		}
	}

	public class Collision {
		public GameObject gameObject;
		public Collision(GameObject gameObject) { this.gameObject = gameObject; }
	}

	public struct LayerMask {
	}

	public struct RaycastHit {
		public Transform transform;
		public Vector3 normal;
	}

	public struct Ray {
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction;
		}
	}

	/// <summary>
	/// There are no colliders to hit: only the rigidbody step knows the ground.
	/// </summary>
	public static class Physics {
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) {
			hitInfo = new RaycastHit();
			return false;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public class AnimationState {
		public float speed = 1;
		public float length;
	}

	public class AnimationClip {
		public float length;
	}

	/// <summary>
	/// Named clips with their lengths. The first clip added plays at the start, as Unity's default
	/// clip does; the one last cross-faded to is the current one.
	/// </summary>
	public class Animation : Behaviour {
		private Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public string current;

		public void AddClip(string clipName, float length) {
			AnimationState state = new AnimationState();
			state.length = length;
			states[clipName] = state;
			if (current == null) {
				current = clipName;
			}
		}

		public AnimationState this[string clipName] {
			get {
				AnimationState state;
				states.TryGetValue(clipName, out state);
				return state;
			}
		}

		public AnimationClip GetClip(string clipName) {
			AnimationState state = this[clipName];
			if (state == null) {
				return null;
			}
			AnimationClip clip = new AnimationClip();
			clip.length = state.length;
			return clip;
		}

		public void CrossFade(string clipName) { current = clipName; }
	}

	public class AudioSource : Behaviour {
		public void Play() { Debug.Log("sound: " + name); }
		public void Stop() { }
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60;
		public float farClipPlane = 1000;

		/// <summary>
		/// In front within half the field of view and closer than the far clip plane: no occlusion,
		/// no bounds.
		/// </summary>
		internal bool Sees(Vector3 position) {
			Vector3 toPosition = position - transform.position;
			return Vector3.Angle(transform.forward, toPosition) <= fieldOfView / 2 && toPosition.magnitude < farClipPlane;
		}

		/// <summary>
		/// The enabled camera on an active object tagged "MainCamera".
		/// </summary>
		public static Camera main {
			get {
				foreach (Camera camera in Object.FindObjectsOfType<Camera>()) {
					if (camera.enabled && camera.CompareTag("MainCamera")) {
						return camera;
					}
				}
				return null;
			}
		}
	}

	/// <summary>
	/// Visible while Camera.main sees it (Engine.CheckVisibility).
	/// </summary>
	public class Renderer : Component {
		public bool enabled = true;
		internal bool visible;
	}
}
