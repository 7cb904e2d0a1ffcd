// The host's part, which Unity and the scene file would play: builds the scene's objects and prefabs,
// wires the scripts' fields, runs frames on typed commands and prints what the screen would show.
using System;
using System.Linq;
using UnityEngine;

public static class Program {

	// Builds the scene, in play from the first frame, and gives its control script.
	public static ControlScript Scene()
	{
		// Engine's scene, contacts and input are static, so clearing them first lets each call,
		// one per test for example, build on an empty world.
		Engine.Clear();
		ControlScript cs = new GameObject("Control").AddComponent<ControlScript>();
		cs.arealight = new GameObject("Light").AddComponent<Light>();
		cs.largetext = new GameObject("LargeText").AddComponent<TextMesh>();
		cs.smalltext = new GameObject("SmallText").AddComponent<TextMesh>();
		cs.credit = new GameObject("Credit").AddComponent<TextMesh>();
		// Prefabs are made out of play and tagged Finish. Instantiate copies the tag, so
		// FindGameObjectsWithTag finds only the copies in play, never these originals.
		cs.rockobj = Prefab("Rock");
		cs.waterobj = Prefab("Water");
		cs.bugobj = Prefab("Bug");
		// Instantiate copies each component with MemberwiseClone. Every bug copy therefore gets
		// its own script, renderer and body, but shares these two Material objects with the
		// prefab.
		BugScript bug = cs.bugobj.AddComponent<BugScript>();
		bug.frame1 = new Material();
		bug.frame2 = new Material();
		cs.bugobj.AddComponent<Renderer>().material = bug.frame1;
		// With drag 1, Step multiplies a body's velocity by 1 / (1 + 0.02 × 1) ≈ 0.980 each frame,
		// so speed from one push halves in about 35 frames.
		cs.bugobj.AddComponent<Rigidbody2D>().drag = 1;

		PlayerScript ps = cs.ps = new GameObject("Player").AddComponent<PlayerScript>();
		ps.cs = cs;
		ps.gameObject.AddComponent<Rigidbody2D>().drag = 1;
		// Climbs to 35 in about five seconds of holding; the default of 1 runs dry long before.
		ps.rootspeed = 500;
		ps.cam = new GameObject("Camera").AddComponent<Camera>();
		ps.cam.orthographicSize = 10;
		ps.cam.transform.position = new Vector3(0,0,-10);
		// Root pieces and both spreaders are untagged prefabs kept out of play. The large spreader
		// holds the small one as smallone, and both share one RootPiece2 prefab.
		ps.rootpiece = new GameObject("RootPiece",true);
		SpreaderScript small = new GameObject("SmallSpreader",true).AddComponent<SpreaderScript>();
		small.smallspreader = true;
		small.rootpiece = ps.rootpiece;
		small.rootpiece2 = new GameObject("RootPiece2",true);
		SpreaderScript spreader = new GameObject("Spreader",true).AddComponent<SpreaderScript>();
		spreader.rootpiece = ps.rootpiece;
		spreader.rootpiece2 = small.rootpiece2;
		spreader.smallone = small.gameObject;
		ps.spreader = spreader.gameObject;
		ps.sun = new GameObject("Sun").transform;
		ps.sun.position = new Vector3(0,40,1);
		ps.leaf1 = Bloom("Leaf1");
		ps.leaf2 = Bloom("Leaf2");
		ps.stem = Bloom("Stem");
		ps.flower = Bloom("Flower");
		ps.watermeter = new GameObject("WaterMeter").transform;
		ps.watermeter.localScale = new Vector3(15,0.5f,1);
		ps.upperpiano = Audio("UpperPiano");
		ps.middlepiano = Audio("MiddlePiano");
		ps.lowerpiano = Audio("LowerPiano");
		ps.cello = Audio("Cello");
		return cs;
	}

	static GameObject Prefab(string name)
	{
		GameObject prefab = new GameObject(name,true);
		prefab.tag = "Finish";
		return prefab;
	}

	/// <summary>
	/// Zero x and y scale keep a part flat until it is grown; z stays 1.
	/// </summary>
	static Transform Bloom(string name)
	{
		Transform part = new GameObject(name).transform;
		part.localScale = new Vector3(0,0,1);
		return part;
	}

	static AudioSource Audio(string name)
	{
		AudioSource source = new GameObject(name).AddComponent<AudioSource>();
		source.volume = 0;
		return source;
	}

	// How many objects in play have this in their name.
	public static int Count(string name)
	{
		// The match is on a substring, so "RootPiece" also counts RootPiece2(Clone) copies and
		// "Spreader(" counts SmallSpreader(Clone) too. Prefabs are never in Engine.scene, so they
		// are never counted.
		return Engine.scene.Count(obj => obj.name.Contains(name));
	}

	static void Main()
	{
		// A fixed seed, so that a session repeats.
		UnityEngine.Random.seed = 1;
		ControlScript cs = Scene();
		PlayerScript ps = cs.ps;
		// The centre pixel, which ScreenToWorldPoint maps onto the camera's own position.
		Input.mousePosition = new Vector3(400,300,0);
		Console.WriteLine("Commands, one a line: click, hold X Y N, wait N, space, escape, show. The screen is 800 x 600 pixels, 0,0 at its bottom left.");
		string line;
		while((line = Console.ReadLine()) != null)
		{
			// Repeated spaces give no empty words, and a blank line runs no frame and prints
			// nothing.
			string[] word = line.Split(' ',StringSplitOptions.RemoveEmptyEntries);
			int frames = 1;
			if(word.Length == 0)
			{
				continue;
			}
			else if(word[0] == "hold")
			{
				// A missing or unparsable number throws, and nothing catches it, so the session
				// ends.
				Input.mousePosition = new Vector3(float.Parse(word[1]),float.Parse(word[2]),0);
				frames = int.Parse(word[3]);
			}
			else if(word[0] == "wait")
			{
				frames = int.Parse(word[1]);
			}
			else if(word[0] == "space" || word[0] == "escape")
			{
				// The key lasts one frame, because Engine.Frame clears Input.key when it ends.
				Input.key = word[0];
			}
			else if(word[0] == "show")
			{
				// Lists each object in play with its position and runs no frame, but the status
				// lines below are still printed.
				frames = 0;
				foreach(GameObject obj in Engine.scene)
				{
					Console.WriteLine("{0} at {1:F2},{2:F2}",obj.name,obj.transform.position.x,obj.transform.position.y);
				}
			}
			else if(word[0] != "click")
			{
				Console.WriteLine("Unknown command: " + line);
				continue;
			}
			// GetMouseButtonDown compares against the button as it was at the end of the last
			// frame. A click right after a click or a hold, with no frame between, is therefore
			// not a new press, and "hold X Y 50" presses on its first frame only.
			Input.button = word[0] == "click" || word[0] == "hold";
			for(int i = 0; i < frames; i++)
			{
				Engine.Frame();
			}
			Input.button = false;
			Console.WriteLine("[{0}] [{1}] [{2}]  level {3}",cs.largetext.text,cs.smalltext.text,cs.credit.text,cs.level);
			Console.WriteLine("player {0:F2},{1:F2}  water {2:F3}  meter {3:F2}  light {4:F2}",ps.transform.position.x,ps.transform.position.y,ps.waterlevel,ps.watermeter.localScale.x,cs.arealight.intensity);
			Console.WriteLine("bloom: leaf1 {0:F2}, leaf2 {1:F2}, stem {2:F2}, flower {3:F2}",ps.leaf1.localScale.x,ps.leaf2.localScale.x,ps.stem.localScale.x,ps.flower.localScale.x);
			Console.WriteLine("volumes: upper piano {0:F2}, middle piano {1:F2}, lower piano {2:F2}, cello {3:F2}",ps.upperpiano.volume,ps.middlepiano.volume,ps.lowerpiano.volume,ps.cello.volume);
			Console.WriteLine("in play: {0} rocks, {1} water, {2} bugs, {3} root pieces, {4} spreaders",Count("Rock("),Count("Water("),Count("Bug("),Count("RootPiece"),Count("Spreader("));
			// Checked after the status lines, so the frame that called Quit is still printed.
			if(Application.quitting)
			{
				Console.WriteLine("Application.Quit() was called: the game ends.");
				return;
			}
		}
	}
}
