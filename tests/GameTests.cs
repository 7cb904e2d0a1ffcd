/*
 * Drives the scene from Program.Scene a frame at a time, by setting Input's fields and calling
 * Engine.Frame, then checks the texts, positions, counts, scales and volumes that result. Frames
 * advance only through Run and Press, and Win calls Run. Built and Program.Count find objects in
 * play by name, while FindGameObjectsWithTag finds them by the Finish tag. Engine, Input and
 * Random are static, so every test shares them. xUnit makes a new instance for each test, so the
 * field initializer and constructor rebuild that state each time. Tests of one class don't run in
 * parallel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Each test builds the example's scene, seeds Random and plays frames through the stand-in.
public class GameTests {

	/// <summary>
	/// Field initializers run before the constructor body, so the scene is rebuilt first and the
	/// seed is set after it. The level is only placed on the first frame, so it still uses that
	/// seed.
	/// </summary>
	ControlScript cs = Program.Scene();
	PlayerScript ps;

	public GameTests()
	{
		Random.seed = 1;
		ps = cs.ps;
	}

	// n frames, the button held when down is set, the cursor at screen pixel x,y.
	void Run(int n, bool down = false, float x = 400, float y = 300)
	{
		Input.mousePosition = new Vector3(x,y,0);
		Input.button = down;
		for(int i = 0; i < n; i++)
		{
			Engine.Frame();
		}
		// The button is left up, but Input.lastbutton keeps the last frame's state. A held Run
		// straight after another held Run is therefore no new press, which is why the tests put a
		// released Run(1) between them.
		Input.button = false;
	}

	void Press(string key)
	{
		Input.key = key;
		Engine.Frame();
	}

	int[] Built()
	{
		// Counts the copies in play of the rock, water and bug prefabs, in that order.
		return new[] { "Rock(Clone)", "Water(Clone)", "Bug(Clone)" }.Select(Program.Count).ToArray();
	}

	void Win()
	{
		// The first held frame is the press. Pixel 400,600 is then (600 − 300) × 20 / 600 = 10
		// units straight above the camera. The loop stops on the win or after 400 frames.
		Run(1,true);
		for(int i = 0; i < 400 && !cs.gamewon; i++)
		{
			Run(1,true,400,600);
		}
		Assert.Equal("You win!",cs.largetext.text);
	}

	[Fact]
	public void ClickStartsPlayOnlyFromTheTitleOrLevelScreen()
	{
		Win();
		Run(1);
		Run(1,true);
		Assert.False(cs.gamestarted);
		Press("space");
		Run(1,true);
		Assert.True(cs.gamestarted);
		Assert.Equal("",cs.largetext.text + cs.smalltext.text + cs.credit.text);
		// A bug put on the player touches it in the next frame's physics step, which ends the
		// round.
		Engine.scene.First(obj => obj.name == "Bug(Clone)").transform.position = ps.transform.position;
		Run(1);
		Run(1,true);
		Assert.False(cs.gamestarted);
		Assert.Equal("Avoid the Bugs",cs.largetext.text);
	}

	[Fact]
	public void TheFirstFrameBuildsTheLevel()
	{
		Run(1);
		// 25 + 10 + 15 = 50 copies. The tagged prefabs themselves are not in play, so they are not
		// found.
		Assert.Equal(new[] { 25, 10, 15 },Built());
		GameObject[] built = GameObject.FindGameObjectsWithTag("Finish");
		Assert.Equal(50,built.Length);
		Assert.All(built,obj =>
		{
			Assert.InRange(obj.transform.position.x,-22.5f,22.5f);
			Assert.InRange(obj.transform.position.y,5,30);
		});
	}

	[Fact]
	public void HoldingPullsThePlayerWhichTurnsAndIsFollowed()
	{
		Run(1,true);
		// The cursor is straight above the centre, so x stays exactly 0. At 800,300 the cursor is
		// 400 / 30 ≈ 13.3 units to the right.
		Run(50,true,400,600);
		Vector3 at = ps.transform.position;
		Assert.True(at.y > 1 && at.x == 0);
		Run(50,true,800,300);
		at = ps.transform.position;
		Assert.True(at.x > 1);
		Vector3 facing = ps.transform.rotation * Vector3.up;
		Assert.InRange(Vector2.Angle(new Vector2(facing.x,facing.y),ps.rigidbody2D.velocity),0,0.1f);
		Assert.Equal(new Vector3(at.x,at.y,-10),ps.cam.transform.position);
		Assert.Equal(at.x,ps.sun.position.x);
		// Far to the left and below, the camera stops at x −10, y −1 instead of following the
		// player.
		ps.transform.position = new Vector3(-15,-5,0);
		Run(1);
		Assert.Equal(new Vector3(-10,-1,-10),ps.cam.transform.position);
	}

	[Fact]
	public void ThePlayerDropsRootPiecesAndSpreadersTurnedByTurns()
	{
		HashSet<GameObject> seen = new HashSet<GameObject>();
		List<int> drops = new List<int>();
		List<float> sides = new List<float>();
		Run(1,true);
		for(int frame = 0; frame < 200; frame++)
		{
			Run(1,true,400,600);
			// HashSet.Add is true only the first time, so each object is handled on the frame it
			// appears.
			foreach(GameObject obj in Engine.scene.Where(seen.Add).ToList())
			{
				if(obj.name == "RootPiece(Clone)" && obj.transform.position.z == 0)
				{
					drops.Add(frame);
				}
				else if(obj.name == "Spreader(Clone)")
				{
					sides.Add((obj.transform.rotation * Vector3.up).x);
				}
			}
		}
		Assert.True(drops.Count > 15 && sides.Count > 2);
		// Zip pairs each drop with the one before it, so the assertion means one root piece lands
		// every 10 frames.
		Assert.All(drops.Skip(1).Zip(drops),pair => Assert.Equal(10,pair.First - pair.Second));
		// Spreaders alternate: the first points its up axis along +x, the next along −x, and so
		// on.
		Assert.Equal(sides.Select((side, i) => i % 2 == 0 ? 1.0 : -1.0),sides.Select(side => System.Math.Round(side,3)));
		Run(500);
		int pieces = Program.Count("RootPiece");
		Run(100);
		Assert.True(cs.gamestarted && pieces == Program.Count("RootPiece"));
	}

	[Fact]
	public void SpreadersDropRootPiecesAndLeavePlay()
	{
		Run(1);
		// These copies are made straight from the prefabs, at z 0.8 and 0.9. Each joins play on
		// the next frame, when Engine.Frame takes its snapshot of the scene.
		GameObject big = (GameObject)Object.Instantiate(ps.spreader,new Vector3(0,-5,0.8f),Quaternion.identity);
		GameObject small = (GameObject)Object.Instantiate(big.GetComponent<SpreaderScript>().smallone,new Vector3(0,-5,0.9f),Quaternion.identity);
		Run(5);
		Assert.Equal(new[] { 1, 1 },new[] { "RootPiece(Clone)", "RootPiece2(Clone)" }.Select(Program.Count));
		// The small spreader lasts 50 frames and the large one 100. "RootPiece(Clone)" does not
		// match "RootPiece2(Clone)", so the 20 counts only the first kind.
		Run(44);
		Assert.Contains(small,Engine.scene);
		Run(1);
		Assert.DoesNotContain(small,Engine.scene);
		Run(49);
		Assert.Contains(big,Engine.scene);
		Run(1);
		Assert.DoesNotContain(big,Engine.scene);
		Assert.Equal(20,Program.Count("RootPiece(Clone)"));
	}

	[Fact]
	public void WaterDrainsRefillsAndRunsOut()
	{
		Run(1,true);
		Run(49);
		// 50 frames of 0.02 s, one second, take 0.025 off the water. The meter is then 15 × 0.975
		// = 14.625 wide.
		Assert.Equal(0.975,ps.waterlevel,3);
		Assert.Equal(ps.waterlevel * 15,ps.watermeter.localScale.x,3);
		GameObject water = GameObject.FindGameObjectsWithTag("Finish").First(obj => obj.name == "Water(Clone)");
		// Moved onto the player, the water touches it in the next step, leaves play and refills
		// the level.
		water.transform.position = ps.transform.position;
		Run(1);
		Assert.DoesNotContain(water,Engine.scene);
		Assert.Equal(1,ps.waterlevel,2);
		ps.waterlevel = 0.0001f;
		Run(1);
		Assert.True(cs.gamelost && !cs.gamestarted);
		Assert.Equal("Out of Water",cs.largetext.text);
	}

	[Fact]
	public void BugsMoveSwapFramesAndStopTheRound()
	{
		Run(1);
		GameObject bug = Engine.scene.First(obj => obj.name == "Bug(Clone)");
		BugScript script = bug.GetComponent<BugScript>();
		Run(25);
		// Counting frames from the first: the bug shows frame2 by frame 26 and still at 50, then
		// frame1 again at 51. It rests through frame 100 and moves at 101.
		Assert.Same(script.frame2,bug.GetComponent<Renderer>().material);
		Run(24);
		Assert.Same(script.frame2,bug.GetComponent<Renderer>().material);
		Run(1);
		Assert.Same(script.frame1,bug.GetComponent<Renderer>().material);
		Run(49);
		Assert.Equal(0,bug.rigidbody2D.velocity.magnitude);
		Run(1);
		Assert.True(bug.rigidbody2D.velocity.magnitude > 0);
		Run(1,true);
		bug.transform.position = ps.transform.position;
		Run(1);
		// Once stopped and kinematic, the bug is skipped by Step's movement, so 300 frames leave
		// it where it was.
		Assert.True(cs.gamelost && script.stopped && bug.rigidbody2D.isKinematic);
		Assert.Equal("Avoid the Bugs",cs.largetext.text);
		Vector3 at = bug.transform.position;
		Run(300);
		Assert.Equal(at,bug.transform.position);
	}

	[Fact]
	public void ReachingTheTopWinsAndTheFlowerBlooms()
	{
		Win();
		Assert.Equal("Press Space for next level",cs.smalltext.text);
		Run(30);
		// The parts grow in turn: after 30 frames leaf1 is done, leaf2 and the stem are growing,
		// and the flower has not begun.
		Assert.True(ps.leaf1.localScale.x >= 5 && ps.leaf2.localScale.x < 5 && ps.stem.localScale.x > 0);
		Assert.True(ps.stem.localScale.x < ps.leaf2.localScale.x && ps.flower.localScale.x == 0);
		Run(100);
		Assert.All(new[] { ps.leaf1, ps.leaf2, ps.stem },part => Assert.InRange(part.localScale.x,5,5.2f));
		Assert.InRange(ps.flower.localScale.x,0.75f,0.8f);
	}

	[Fact]
	public void SpaceAfterAWinGoesToTheNextLevel()
	{
		Run(1,true);
		GameObject[] old = GameObject.FindGameObjectsWithTag("Finish");
		Press("space");
		Assert.Equal(old,GameObject.FindGameObjectsWithTag("Finish"));
		Assert.True(cs.gamestarted && cs.level == 1);
		Win();
		Press("space");
		Assert.Equal("Level 2",cs.largetext.text);
		// Level 2 places 35 rocks and 19 bugs against level 1's 25 and 15. It also removes every
		// old copy and resets the player, the water and the meter.
		Assert.Equal(new[] { 35, 10, 19 },Built());
		Assert.Empty(old.Intersect(Engine.scene));
		Assert.Equal(new Vector3(0,0,0),ps.transform.position);
		Assert.Equal(1,ps.waterlevel);
		Assert.Equal(15,ps.watermeter.localScale.x);
	}

	[Fact]
	public void SpaceAfterALossRestartsAtLevelOne()
	{
		Win();
		Press("space");
		Run(1,true);
		ps.waterlevel = 0;
		Run(1);
		Press("space");
		Assert.Equal(1,cs.level);
		// After a loss, space goes back to level 1, placed with 10 rocks, 10 water and no bugs.
		Assert.Equal(new[] { 10, 10, 0 },Built());
		Assert.Equal("Hold Left Mouse Button to Grow",cs.smalltext.text);
	}

	[Fact]
	public void LightAndMusicFollowThePlay()
	{
		Run(1,true);
		Run(19,true);
		Assert.Equal(1,cs.arealight.intensity,3);
		Run(40,true);
		// The light is 1 after 20 held frames and 2 after 60. The next 20 released frames keep it
		// at 2 while the middle piano falls by 0.2, which is 0.01 a frame.
		Assert.Equal(2,cs.arealight.intensity);
		Assert.Equal(0.6,ps.cello.volume,3);
		Assert.Equal(0.59,ps.middlepiano.volume,3);
		Run(20);
		Assert.Equal(2,cs.arealight.intensity);
		Assert.Equal(0.39,ps.middlepiano.volume,3);
		ps.transform.position = new Vector3(0,22.5f,0);
		ps.waterlevel = 0.25f;
		Run(1);
		// At y 22.5 with a quarter of the water left, the upper and lower pianos both sit at 0.5.
		Assert.Equal(0.5,ps.upperpiano.volume,3);
		Assert.Equal(0.5,ps.lowerpiano.volume,3);
		ps.waterlevel = 0;
		Run(11);
		Assert.Equal(1.5,cs.arealight.intensity,3);
	}

	[Fact]
	public void EscapeQuits()
	{
		Run(1);
		Assert.False(Application.quitting);
		Press("escape");
		// The flag stays raised after the frame ends; only Engine.Clear lowers it.
		Assert.True(Application.quitting);
	}
}
