// Stand-in for the Unity engine, not Unity: the members that the scripts call, with Unity's names
// and meaning, and Engine, the frame loop and contacts that Unity itself runs, for the host to call.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public class Object {
	public string name;

	// A copy with copies of the components, their fields as they are; in play from the next frame.
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
	{
		GameObject from = (GameObject)original;
		GameObject copy = new GameObject(from.name + "(Clone)");
		copy.tag = from.tag;
		copy.components.Clear();
		foreach(Component c in from.components)
		{
			Component part = (Component)c.MemberwiseClone();
			part.gameObject = copy;
			copy.components.Add(part);
		}
		copy.transform = copy.GetComponent<Transform>();
		copy.transform.position = position;
		copy.transform.rotation = rotation;
		return copy;
	}

	public static void DestroyObject(Object obj)
	{
		GameObject gone = (GameObject)obj;
		gone.inplay = false;
		Engine.scene.Remove(gone);
	}
}

public class GameObject : Object {
	public string tag = "Untagged";
	public Transform transform;
	internal List<Component> components = new List<Component>();
	internal bool inplay;
	internal bool started;

	// Not Unity's: a prefab is kept out of play, with no calls, no contacts, not found by tag.
	public GameObject(string name, bool prefab = false)
	{
		this.name = name;
		transform = AddComponent<Transform>();
		inplay = !prefab;
		if(inplay)
		{
			Engine.scene.Add(this);
		}
	}

	public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

	public T GetComponent<T>() where T : Component
	{
		foreach(Component c in components)
		{
			if(c is T)
			{
				return (T)c;
			}
		}
		return null;
	}

	public T AddComponent<T>() where T : Component, new()
	{
		T c = new T();
		c.gameObject = this;
		components.Add(c);
		return c;
	}

	public static GameObject[] FindGameObjectsWithTag(string tag)
	{
		return Engine.scene.FindAll(obj => obj.tag == tag).ToArray();
	}
}

public class Component : Object {
	public GameObject gameObject;

	public Transform transform { get { return gameObject.transform; } }
	public Renderer renderer { get { return GetComponent<Renderer>(); } }
	public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

	public T GetComponent<T>() where T : Component
	{
		return gameObject.GetComponent<T>();
	}
}

public class MonoBehaviour : Component {
}

public enum Space { World, Self }

public class Transform : Component {
	public Vector3 position;
	public Quaternion rotation = Quaternion.identity;
	public Vector3 localScale = new Vector3(1,1,1);

	// Turns about z, then x, then y, in local space.
	public void Rotate(Vector3 eulers)
	{
		rotation = rotation * Quaternion.AngleAxis(eulers.y,Vector3.up) * Quaternion.AngleAxis(eulers.x,new Vector3(1,0,0)) * Quaternion.AngleAxis(eulers.z,new Vector3(0,0,1));
	}

	public void Rotate(Vector3 axis, float angle)
	{
		rotation = rotation * Quaternion.AngleAxis(angle,axis);
	}

	public void RotateAround(Vector3 point, Vector3 axis, float angle)
	{
		Quaternion turn = Quaternion.AngleAxis(angle,axis);
		position = point + turn * (position - point);
		rotation = turn * rotation;
	}

	public void Translate(Vector3 translation, Space relativeTo)
	{
		position = position + (relativeTo == Space.Self ? rotation * translation : translation);
	}
}

public class Rigidbody2D : Component {
	public Vector2 velocity;
	public bool isKinematic;
	public float drag;
	internal Vector2 force;

	public void AddForce(Vector2 force)
	{
		this.force = new Vector2(this.force.x + force.x,this.force.y + force.y);
	}
}

public class Material : Object {
}

public class Renderer : Component {
	public Material material;
}

public class Camera : Component {
	public float orthographicSize = 5;
	public int pixelWidth = 800;
	public int pixelHeight = 600;

	// Orthographic: the centre pixel is the camera's position, half the height orthographicSize units.
	public Vector3 ScreenToWorldPoint(Vector3 position)
	{
		float scale = orthographicSize * 2 / pixelHeight;
		return transform.position + new Vector3((position.x - pixelWidth / 2f) * scale,(position.y - pixelHeight / 2f) * scale,position.z);
	}
}

public class Light : Component {
	float level;

	// Kept within 0 to 8.
	public float intensity { get { return level; } set { level = System.Math.Clamp(value,0,8); } }
}

public class TextMesh : Component {
	public string text = "";
}

public class AudioSource : Component {
	float level = 1;

	// Kept within 0 to 1.
	public float volume { get { return level; } set { level = System.Math.Clamp(value,0,1); } }
}

public class Collision2D {
	public GameObject gameObject;
}

public static class Input {
	public static Vector3 mousePosition;
	// Set by the host for a frame: the left button held, and the key pressed ("space", "escape").
	public static bool button;
	public static string key;
	internal static bool lastbutton;

	public static bool GetMouseButton(int which)
	{
		return which == 0 && button;
	}

	public static bool GetMouseButtonDown(int which)
	{
		return GetMouseButton(which) && !lastbutton;
	}

	public static bool GetKeyDown(string name)
	{
		return key == name;
	}
}

public static class Time {
	// Each frame is one fixed step of 0.02 s.
	public static float deltaTime { get { return 0.02f; } }
}

public static class Random {
	static System.Random generator = new System.Random();

	public static int seed { set { generator = new System.Random(value); } }

	public static float value { get { return (float)generator.NextDouble(); } }

	public static Vector2 insideUnitCircle
	{
		get
		{
			double angle = generator.NextDouble() * 2 * System.Math.PI;
			double radius = System.Math.Sqrt(generator.NextDouble());
			return new Vector2((float)(radius * System.Math.Cos(angle)),(float)(radius * System.Math.Sin(angle)));
		}
	}
}

public static class Application {
	// Read by the host.
	public static bool quitting;

	public static void Quit()
	{
		quitting = true;
	}
}

// Not Unity's API: the part that Unity itself plays, called by the host.
public static class Engine {
	// The objects in play, in the order they came.
	public static List<GameObject> scene = new List<GameObject>();
	static HashSet<(GameObject, GameObject)> contacts = new HashSet<(GameObject, GameObject)>();

	// Unloads the scene, the input and the quit flag before another scene is built.
	public static void Clear()
	{
		scene.Clear();
		contacts.Clear();
		Input.button = Input.lastbutton = false;
		Input.key = null;
		Application.quitting = false;
	}

	// One frame, for the objects in play as it begins: Start for the new ones, FixedUpdate, the
	// physics step, then Update.
	public static void Frame()
	{
		GameObject[] objs = scene.ToArray();
		foreach(GameObject obj in objs)
		{
			if(!obj.started)
			{
				obj.started = true;
				Send(obj,"Start",null);
			}
		}
		foreach(GameObject obj in objs)
		{
			Send(obj,"FixedUpdate",null);
		}
		Step(objs);
		foreach(GameObject obj in objs)
		{
			Send(obj,"Update",null);
		}
		Input.lastbutton = Input.button;
		Input.key = null;
	}

	// Force x dt (mass 1), then linear drag, then the move; no gravity. A body and another object
	// less than 1 unit apart both get OnCollisionEnter2D, once for that contact.
	static void Step(GameObject[] objs)
	{
		float dt = Time.deltaTime;
		foreach(GameObject obj in objs)
		{
			Rigidbody2D body = obj.rigidbody2D;
			if(body != null)
			{
				if(!body.isKinematic)
				{
					float damp = 1 / (1 + dt * body.drag);
					body.velocity = new Vector2((body.velocity.x + body.force.x * dt) * damp,(body.velocity.y + body.force.y * dt) * damp);
					// Slower than 0.01 a second, a body comes to rest, as Unity's physics lets it sleep.
					if(body.velocity.magnitude < 0.01f)
					{
						body.velocity = new Vector2(0,0);
					}
					obj.transform.position = obj.transform.position + new Vector3(body.velocity.x * dt,body.velocity.y * dt,0);
				}
				body.force = new Vector2(0,0);
			}
		}
		foreach(GameObject a in objs)
		{
			if(a.rigidbody2D == null)
			{
				continue;
			}
			foreach(GameObject b in objs)
			{
				Vector3 gap = a.transform.position - b.transform.position;
				if(b == a || !a.inplay || !b.inplay || new Vector2(gap.x,gap.y).magnitude >= 1)
				{
					contacts.Remove((a,b));
				}
				else if(!contacts.Contains((b,a)) && contacts.Add((a,b)))
				{
					Send(a,"OnCollisionEnter2D",new Collision2D { gameObject = b });
					Send(b,"OnCollisionEnter2D",new Collision2D { gameObject = a });
				}
			}
		}
	}

	// Calls the scripts' method of that name, private or public, as Unity sends a message.
	static void Send(GameObject obj, string message, object arg)
	{
		foreach(Component c in obj.components.ToArray())
		{
			MethodInfo method = c.GetType().GetMethod(message,BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(method != null && obj.inplay)
			{
				method.Invoke(c,arg == null ? null : new object[] { arg });
			}
		}
	}
}
