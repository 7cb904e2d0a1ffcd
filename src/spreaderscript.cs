/*
 * Moves one branch of roots. Each frame it turns 4 degrees in a direction that flips at random and
 * crawls forward, dropping a root piece every fifth frame. Large spreaders live 100 frames and may
 * branch small ones, while small ones move at half speed and live 50 frames. All counts are in
 * frames, not time.
 */
using UnityEngine;

public class SpreaderScript : MonoBehaviour {

	public int nextroot = 0;
	
	public GameObject rootpiece;
	public GameObject rootpiece2;
	public GameObject smallone;
	
	public bool curveleft = false;
	public bool smallspreader = false;
	
	public int lifespan = 0;
	
	public bool spawnleft = false;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () 
	{
		nextroot++;
		
		if(nextroot >= 5)
		{
			nextroot = 0;
			
			if(smallspreader == false)
			{
				Instantiate(rootpiece,transform.position,Quaternion.identity);
			}
			else
			{
				Instantiate(rootpiece2,transform.position,Quaternion.identity);
			}
		}
		
		// A 15% chance each frame of flipping the turn direction gives a wavy path.
		if(Random.value <= 0.15f)
		{
			if(curveleft == true)
			{
				curveleft = false;
			}
			else
			{
				curveleft = true;
			}
		}
		
		if(curveleft == true)
		{
			transform.Rotate(Vector3.back,4);
		}
		else
		{
			transform.Rotate(Vector3.back,-4);
		}
		
		lifespan++;
		
		if(smallspreader == false)
		{
			transform.Translate(Vector3.up * 0.01f,Space.Self);
		
			if(lifespan == 100)
			{
				DestroyObject(gameObject);
			}
			else if(Random.value < 0.05)
			{
				GameObject newspreader = Instantiate(smallone,new Vector3(transform.position.x,transform.position.y, 0.9f),transform.rotation) as GameObject;
					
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
		else
		{
			transform.Translate(Vector3.up * 0.005f,Space.Self);
		
			if(lifespan == 50)
			{
				DestroyObject(gameObject);
			}
		}
	}
}
