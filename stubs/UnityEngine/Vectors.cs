// Stand-in for the Unity engine, not Unity: the vectors and rotations that the scripts use.
namespace UnityEngine;

public struct Vector2 {
	public float x;
	public float y;

	public Vector2(float x, float y)
	{
		this.x = x;
		this.y = y;
	}

	public static Vector2 up { get { return new Vector2(0,1); } }
	public static Vector2 right { get { return new Vector2(1,0); } }

	public float magnitude { get { return (float)System.Math.Sqrt(x * x + y * y); } }

	// Unsigned, in degrees, 0 to 180.
	public static float Angle(Vector2 from, Vector2 to)
	{
		// A zero-length vector makes cos NaN here, so the angle comes out NaN. Unity instead
		// returns 0 when either vector is too short.
		double cos = (from.x * to.x + from.y * to.y) / (from.magnitude * to.magnitude);
		return (float)(System.Math.Acos(System.Math.Clamp(cos,-1,1)) * 180 / System.Math.PI);
	}

	public static Vector2 operator *(Vector2 v, float f) { return new Vector2(v.x * f,v.y * f); }
}

public struct Vector3 {
	public float x;
	public float y;
	public float z;

	public Vector3(float x, float y, float z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public static Vector3 back { get { return new Vector3(0,0,-1); } }
	public static Vector3 up { get { return new Vector3(0,1,0); } }

	public float magnitude { get { return (float)System.Math.Sqrt(x * x + y * y + z * z); } }

	// A vector too short to have a direction gives zero, as in Unity.
	public Vector3 normalized { get { return magnitude > 1e-5f ? this * (1 / magnitude) : new Vector3(0,0,0); } }

	public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x,a.y + b.y,a.z + b.z); }
	public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x,a.y - b.y,a.z - b.z); }
	public static Vector3 operator *(Vector3 v, float f) { return new Vector3(v.x * f,v.y * f,v.z * f); }
}

public struct Quaternion {
	public float x;
	public float y;
	public float z;
	public float w;

	public Quaternion(float x, float y, float z, float w)
	{
		this.x = x;
		this.y = y;
		this.z = z;
		this.w = w;
	}

	public static Quaternion identity { get { return new Quaternion(0,0,0,1); } }

	internal static Quaternion AngleAxis(float angle, Vector3 axis)
	{
		Vector3 n = axis.normalized;
		double half = angle * System.Math.PI / 360;
		float s = (float)System.Math.Sin(half);
		return new Quaternion(n.x * s,n.y * s,n.z * s,(float)System.Math.Cos(half));
	}

	public static Quaternion operator *(Quaternion a, Quaternion b)
	{
		return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	}

	// Turns v by this rotation: q v q*.
	public static Vector3 operator *(Quaternion q, Vector3 v)
	{
		Quaternion r = q * new Quaternion(v.x,v.y,v.z,0) * new Quaternion(-q.x,-q.y,-q.z,q.w);
		return new Vector3(r.x,r.y,r.z);
	}
}
