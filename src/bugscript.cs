/*
 * Animates a wandering physics object: each fixed step it counts down both to swap between two
 * materials and to push itself with a random force, and each frame it turns to face its direction
 * of travel. Setting stopped halts both countdowns but not the turning.
 */
using UnityEngine;

public class BugScript : MonoBehaviour {

	public bool stopped;
	
	public Material frame1;
	public Material frame2;
	
	public int nextmove = 100;
	public int nextframe = 25;
	
	public bool firstframe = true;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(rigidbody2D.velocity.magnitude > 0)
		{
			var angle = Vector2.Angle(Vector2.up,rigidbody2D.velocity);
			
			// Vector2.Angle is unsigned (0 to 180), so a velocity pointing left gets its angle
			// negated; for example, velocity (-1,1) gives 45, then -45.
			if(Vector2.Angle(Vector2.right,rigidbody2D.velocity) > 90)
			{
				angle = angle * -1;
			}
			
			transform.rotation = Quaternion.identity;
			transform.RotateAround(transform.position, Vector3.back, angle);
		}
	}
	
	void FixedUpdate () 
	{
		if(!stopped)
		{
			nextframe--;
			
			if(nextframe <= 0)
			{
				nextframe = 25;
				
				if(firstframe == true)
				{
					firstframe = false;
					renderer.material = frame2;
				}
				else
				{
					firstframe = true;
					renderer.material = frame1;
				}
			}
			
			
			nextmove--;
			
			if(nextmove <= 0)
			{
				// Random.value lies in 0..1, so the next push comes about 50 to 250 fixed steps
				// later, with a random force up to 50 long.
				nextmove = (int)(Random.value * 200) + 50;
				
				Vector2 tmploc = Random.insideUnitCircle;
				tmploc *= 50f;
				
				rigidbody2D.AddForce(tmploc);
			}
		}
	}
}
