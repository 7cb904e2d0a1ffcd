/*
 * Drives the growing root tip. While a round runs, holding the mouse pushes its body toward the
 * cursor, water drains over time, and root pieces and occasional spreaders are dropped behind it.
 * Hitting a bug or running dry sets gamelost on ControlScript, and reaching height 35 sets
 * gamewon. Each frame the camera and sun follow the tip, and each fixed step steps the music
 * volumes and the win animation.
 */
using UnityEngine;

public class PlayerScript : MonoBehaviour {
	
	public Camera cam;
	
	public ControlScript cs;
	
	public GameObject rootpiece;
	public GameObject spreader;

	/// <summary>
	/// Counts fixed steps spent moving; Update drops a root piece at 10 and resets it.
	/// </summary>
	public int nextroot = 0;
	
	public float rootspeed = 1;
	
	public Transform sun;
	
	/// <summary>
	/// Runs from 0 to 1, with 1 meaning full.
	/// </summary>
	public float waterlevel = 1;
	
	public Transform leaf1;
	public Transform leaf2;
	public Transform stem;
	public Transform flower;
	
	public Transform watermeter;
	
	public bool spawnleft;
	
	public AudioSource upperpiano;
	public AudioSource middlepiano;
	public AudioSource lowerpiano;
	
	public AudioSource cello;

	// Use this for initialization
	void Start () {
	
	}
	
	void OnCollisionEnter2D(Collision2D col) 
	{ 
		if(cs.gamestarted == true)
		{
			// Matched by name, so only clones of objects named Bug or Water count.
			if(col.gameObject.name == "Bug(Clone)")
			{
				BugScript tmpscript = col.gameObject.GetComponent<BugScript>();
				
				// Freezes the bug where it hit.
				tmpscript.stopped = true;
				col.gameObject.rigidbody2D.isKinematic = true;
				
				cs.gamestarted = false;
				cs.gamelost = true;
				
				watermeter.localScale = new Vector3(0,0.5f,1);
				
				cs.largetext.text = "Avoid the Bugs";
				cs.credit.text = string.Empty;
				cs.smalltext.text = "Level " + cs.level + " - Space to restart";
			}
			else if(col.gameObject.name == "Water(Clone)")
			{
				DestroyObject(col.gameObject);
				
				// Touching water refills to full rather than adding to the level.
				waterlevel = 1;
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(cs.gamestarted == true)
		{
		
			if(nextroot >= 10)
			{
				nextroot = 0;
				Instantiate(rootpiece,transform.position,Quaternion.identity);
				
				// One drop in four also spawns a spreader at z 0.8, turned 90 degrees toward
				// alternating sides each time.
				if(Random.value < 0.25f)
				{
					GameObject newspreader = Instantiate(spreader,new Vector3(transform.position.x,transform.position.y, 0.8f),transform.rotation) as GameObject;
					
					if(spawnleft == true)
					{
						newspreader.transform.Rotate(Vector3.back,-90);
						spawnleft = false;
					}
					else
					{
						newspreader.transform.Rotate(Vector3.back,90);
						spawnleft = true;
					}
				}
			}
			
			if(Input.GetMouseButton(0))
			{
				Vector3 temp = cam.ScreenToWorldPoint(Input.mousePosition);
				temp.z = 0;
				temp = temp - transform.position;
				
				// Scaling by frame time keeps the push per second about the same at any frame
				// rate.
				temp = temp.normalized * rootspeed * Time.deltaTime;
				
				rigidbody2D.AddForce(new Vector2(temp.x,temp.y));
				
				// The height check only runs while the button is held.
				if(transform.position.y >= 35)
				{
					transform.rotation = Quaternion.identity;
					
					cs.gamestarted = false;
					cs.gamewon = true;
					
					watermeter.localScale = new Vector3(0,0.5f,1);
					
					cs.largetext.text = "You win!";
					cs.credit.text = string.Empty;
					cs.smalltext.text = "Press Space for next level";
				}
			}
			
			// Drains 0.025 per second, so a full tank lasts 40 seconds without pickups.
			waterlevel = waterlevel - (0.025f * Time.deltaTime);
			
			if(waterlevel <= 0)
			{
				cs.gamestarted = false;
				cs.gamelost = true;
				
				watermeter.localScale = new Vector3(0,0.5f,1);
				
				cs.largetext.text = "Out of Water";
				cs.credit.text = string.Empty;
				cs.smalltext.text = "Level " + cs.level + " - Space to restart";
			}
			else if(cs.gamestarted == true)
			{
				watermeter.localScale = new Vector3(waterlevel * 15,0.5f,1);
			}
		}
		
		// The sun follows only x, while the camera follows x clamped to -10..10 and y kept at -1
		// or higher.
		sun.position = new Vector3(transform.position.x,sun.position.y,sun.position.z);
		
		var x = transform.position.x;
		
		if(x < -10)
		{
			x = -10;
		}
		else if(x > 10)
		{
			x = 10;
		}
		
		var y = transform.position.y;
		
		if(y < -1)
		{
			y = -1;
		}
		
		cam.transform.position = new Vector3(x,y,cam.transform.position.z);
		
		if(rigidbody2D.velocity.magnitude > 0 && cs.gamestarted == true)
		{
			var angle = Vector2.Angle(Vector2.up,rigidbody2D.velocity);
			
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
		// Fades the cello in over 100 fixed steps.
		if(cello.volume < 1)
		{
			cello.volume = cello.volume + 0.01f;
		}
	
		if(cs.gamestarted == true)
		{
		
			if(rigidbody2D.velocity.magnitude > 0)
			{
				nextroot++;
			}
		
			if(Input.GetMouseButton(0))
			{
				if(middlepiano.volume < 1)
				{
					middlepiano.volume = middlepiano.volume + 0.01f;
				}
			}
			else
			{
				if(middlepiano.volume > 0)
				{
					middlepiano.volume = middlepiano.volume - 0.01f;
				}
			}
		
			// Goes from 0 at height 10 to 1 at height 35, the win height.
			if(transform.position.y > 10)
			{
				upperpiano.volume = ((transform.position.y - 10) / 25);
			}
			
			// Grows as water falls below half: waterlevel 0.25 gives volume 0.5.
			if(waterlevel < 0.5f)
			{
				lowerpiano.volume = (0.5f - waterlevel) * 2;
			}
			else
			{
				if(lowerpiano.volume > 0)
				{
					lowerpiano.volume = lowerpiano.volume - 0.01f;
				}
			}
		
		}
		else
		{
			if(middlepiano.volume > 0)
			{
				middlepiano.volume = middlepiano.volume - 0.01f;
			}
		}
		
		// After a win the plant grows in sequence, each part starting once the one before passes
		// 2.5. Leaves and stem reach 5 at 0.2 per step, which is 25 steps for leaf1, and the
		// flower reaches 0.75 at 0.04 per step.
		if(cs.gamewon == true)
		{
			if(leaf1.localScale.x < 5)
			{
				leaf1.localScale = new Vector3(leaf1.localScale.x + 0.2f,leaf1.localScale.y + 0.2f,leaf1.localScale.z);
			}
			
			if(leaf2.localScale.x < 5)
			{
				if(leaf1.localScale.x > 2.5f)
				{
					leaf2.localScale = new Vector3(leaf2.localScale.x + 0.2f,leaf2.localScale.y + 0.2f,leaf2.localScale.z);
				}
			}
			
			if(stem.localScale.x < 5)
			{
				if(leaf2.localScale.x > 2.5f)
				{
					stem.localScale = new Vector3(stem.localScale.x + 0.2f,stem.localScale.y + 0.2f,stem.localScale.z);
				}
			}
			
			if(flower.localScale.x < 0.75f)
			{
				if(stem.localScale.x > 2.5f)
				{
					flower.localScale = new Vector3(flower.localScale.x + 0.04f,flower.localScale.y + 0.04f,flower.localScale.z);
				}
			}
			
			if(lowerpiano.volume > 0)
			{
				lowerpiano.volume = lowerpiano.volume - 0.01f;
			}
		}
		else if(cs.gamelost == true)
		{
			if(upperpiano.volume > 0)
			{
				upperpiano.volume = upperpiano.volume - 0.01f;
			}
		}
	}
}
