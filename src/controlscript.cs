/*
 * Runs the round cycle and level setup through three flags: a click on a title or level screen
 * sets gamestarted, while PlayerScript clears it and sets gamewon or gamelost. Space on a result
 * screen clears the scene, changes the counts and rebuilds. BuildLevel runs once at start and
 * after each ClearLevel, and the scene light fades out while a result shows and back up to 2
 * otherwise.
 */
using UnityEngine;

public class ControlScript : MonoBehaviour {

	public PlayerScript ps;

	public bool gamestarted = false;
	public bool gamewon = false;
	public bool gamelost = false;
	
	public Light arealight;
	
	/// <summary>
	/// Counts read by BuildLevel; a win adds 10 rocks and 4 bugs, while a loss resets to 10 rocks
	/// and no bugs. Neither changes the water count.
	/// </summary>
	public int numofrocks = 25;
	public int numofwater = 10;
	public int numofbugs = 15;
	
	public int level = 1;
	
	public GameObject rockobj;
	public GameObject waterobj;
	public GameObject bugobj;
	
	public TextMesh largetext;
	public TextMesh smalltext;
	public TextMesh credit;
	
	/// <summary>
	/// Random point with x in -22.5..22.5, y in 5..30 and z in 0.1..0.2, so spawns land above the
	/// origin where the player is reset.
	/// </summary>
	public Vector3 GenLoc()
	{
		float tmpx = (Random.value * 45) - 22.5f;
		float tmpy = (Random.value * 25) + 5;
		float tmpz = (Random.value * 0.1f) + 0.1f;
		
		return new Vector3(tmpx,tmpy,tmpz);
	}
	
	/// <summary>
	/// Spawns the set number of rock, water and bug prefabs at GenLoc points, each turned to a
	/// random angle between -180 and 180 degrees.
	/// </summary>
	public void BuildLevel()
	{
		int cnt;
		Vector3 Loc;
		GameObject newobj;
		
		for(cnt=1;cnt<=numofrocks;cnt++)
		{
			Loc = GenLoc();
	
			newobj = Instantiate(rockobj,Loc,Quaternion.identity) as GameObject;
			newobj.transform.Rotate(new Vector3(0,0,(Random.value * 360) - 180));
		}
		
		for(cnt=1;cnt<=numofwater;cnt++)
		{
			Loc = GenLoc();
	
			newobj = Instantiate(waterobj,Loc,Quaternion.identity) as GameObject;
			newobj.transform.Rotate(new Vector3(0,0,(Random.value * 360) - 180));
		}
		
		for(cnt=1;cnt<=numofbugs;cnt++)
		{
			Loc = GenLoc();
	
			newobj = Instantiate(bugobj,Loc,Quaternion.identity) as GameObject;
			newobj.transform.Rotate(new Vector3(0,0,(Random.value * 360) - 180));
		}
	}
	
	/// <summary>
	/// Destroys every object tagged Finish, returns the player to the origin with full water and no
	/// pending root, shrinks the plant parts to zero and mutes the light and piano tracks.
	/// gamestarted is left false, so the next click begins play.
	/// </summary>
	public void ClearLevel()
	{
		gamewon = false;
		gamelost = false;
		
		GameObject[] temp = GameObject.FindGameObjectsWithTag("Finish");
		
		foreach(GameObject tmp in temp)
		{
			DestroyObject(tmp);
		}
		
		ps.transform.position = new Vector3(0,0,0);
		ps.waterlevel = 1;
		ps.nextroot = 0;
		
		ps.leaf1.localScale = new Vector3(0,0,1);
		ps.leaf2.localScale = new Vector3(0,0,1);
		ps.stem.localScale = new Vector3(0,0,1);
		ps.flower.localScale = new Vector3(0,0,1);
		
		arealight.intensity = 0;
		
		ps.upperpiano.volume = 0;
		ps.middlepiano.volume = 0;
		ps.lowerpiano.volume = 0;
	}

	// Use this for initialization
	void Start () {
	
		BuildLevel();
	}
	
	// Update is called once per frame
	void Update () {
	
		// Clicks on a result screen do nothing until Space has cleared the result flags.
		if(gamestarted == false && gamewon == false && gamelost == false)
		{
			if(Input.GetMouseButtonDown(0))
			{
				gamestarted = true;
				largetext.text = string.Empty;
				credit.text = string.Empty;
				smalltext.text = string.Empty;
			}
		}
		
		// Space does nothing during play; on the title or level screen it only refills the meter.
		if(Input.GetKeyDown ("space") && gamestarted == false)
		{
			// Width 15 is the full meter, matching waterlevel 1 in PlayerScript.
			ps.watermeter.localScale = new Vector3(15,0.5f,1);
			
			if(gamewon == true)
			{
				numofrocks = numofrocks + 10;
				numofbugs = numofbugs + 4;
				level = level + 1;
			
				ClearLevel();
				BuildLevel();
				
				largetext.text = "Level " + level;
				credit.text = string.Empty;
				smalltext.text = "Hold Left Mouse Button to Grow";
				
			}
			else if(gamelost == true)
			{
				numofrocks = 10;
				numofbugs = 0;
				level = 1;
				
				ClearLevel();
				BuildLevel();
				
				largetext.text = "Seed";
				credit.text = "By: Alex Morgan";
				smalltext.text = "Hold Left Mouse Button to Grow";
			}
		}
		
		if(Input.GetKeyDown ("escape"))
		{
			Application.Quit();
		}
		
	}
	
	void FixedUpdate () 
	{
		// At 0.05 per fixed step, the light rises from 0 to its cap of 2 in 40 steps.
		if(gamelost == true || gamewon == true)
		{
			arealight.intensity = arealight.intensity - 0.05f;
		}
		else
		{
			if(arealight.intensity < 2.0)
			{
				arealight.intensity = arealight.intensity + 0.05f;
				
				if(arealight.intensity > 2.0)
				{
					arealight.intensity = 2;
				}
			}
		}
		
		
	
	}
}
