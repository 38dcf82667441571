/*
 * Builds one playable level from plain game objects and plays it for a text host, one 0.02 s
 * engine step at a time. The constructor resets the world first. It then makes the inactive effect
 * templates that later components hold, the guy with its children, the hazards, and the GUI
 * objects that find one another by tag. Input set before a step is read by that step's Update and
 * cleared at its end. Screen reads the state back as text.
 */
using System;
using System.Linq;
using UnityEngine;

// The level level_1_1, built in the engine stand-in as its Unity scene holds it, and the player's input.
// The screen is 800 x 600 pixels, 60 to a world unit, with (400, 300) on the level's centre (0, 0).
public class Level {
	public readonly Guy guy;
	public readonly GuyConfigGUI config;

	public Level() {
		// Marks every earlier object destroyed and clears timers, input and saved ints, so each
		// Level starts at time 0 with no record kept.
		Engine.Reset();
		Application.loadedLevelName = "level_1_1";
		// Templates are made inactive, so their own behaviours never wake or update; only the
		// copies made from them get activated.
		GameObject sparks = Make("sparks", null, 0, 0, false), catchPoint = Make("catch_point", null, 0, 0, false);
		catchPoint.AddComponent<LineRenderer>();
		catchPoint.AddComponent<CatchPoint>().destroyEffect = sparks;
		GameObject camera = Make("Main Camera", null, 0, 0, true, "MainCamera");
		camera.AddComponent<Camera>();
		// Spans x from -6.7 to 6.7 and y from 4 to 5, about the full 800-pixel width, whose edges
		// lie at ±6.67 units.
		Box("ceiling", 0, 4.5f, 13.4f, 1, false);

		GameObject g = Make("guy", null, 0, 1);
		g.AddComponent<CapsuleCollider>();
		g.AddComponent<Rigidbody>().drag = 0.5f;
		GameObject beam = Make("fx_beam_area", g, 0, 0);
		Make("noray_far", beam, 0, 0, false);
		beam.AddComponent<GuyBeam>();
		beam.AddComponent<Animation>();
		Make("guy_jumper", g, 0, 0).AddComponent<GuyJumper>();
		// Made at world (0, -0.2) without a parent; the parent setter keeps that world position,
		// so its local offset under the guy at (0, 1) becomes (0, -1.2).
		Sphere("jump joy", 0, -0.2f, true).transform.parent = g.transform;
		GuyBolls left = Ball(g, -0.7f), right = Ball(g, 0.7f);
		left.nextBoll = right.transform;
		right.nextBoll = left.transform;
		Hand("hand_1", g, -0.4f, left);
		Hand("hand_2", g, 0.4f, right);
		guy = g.AddComponent<Guy>();
		guy.catchPoint = catchPoint.GetComponent<CatchPoint>();
		GuyHits hits = g.AddComponent<GuyHits>();
		hits.sparks = sparks;
		hits.explose = Make("explosion", null, 0, 0, false);
		hits.explodeParts = Make("parts", null, 0, 0, false);
		hits.hitSaw = Make("hit_saw", null, 0, 0, false);
		hits.cShake = camera.AddComponent<CameraShake>();

		Box(Tags.yello_wall, 4.6f, 1.5f, 0.6f, 3, false);
		Sphere(Tags.saw, -4.6f, 1.2f, true);
		Box(Tags.ray_kill, -5, -1.8f, 1.5f, 0.4f, true);
		Sphere(Tags.finish_level, 5, -1.5f, true).radius = 1;
		Sphere(Tags.enemy_spider, 0, -3.5f, false).gameObject.AddComponent<EnemySpider_Root>();

		Make("finger", null, 0, 0, true, Tags.finger_controller).AddComponent<FingerController>();
		Make("time", null, 0, 0, true, Tags.time_stat).AddComponent<TimeStat>();
		GameGui gui = Make("gui", null, 0, 0).AddComponent<GameGui>();
		gui.counter = Make("counter", gui.gameObject, 0, 0, false);
		GameObject pause = Make("pause", null, 0, 0, true, Tags.pause);
		pause.AddComponent<PauseControl>();
		// In screen pixels with y up, this is the 60 x 60 top-right corner: a click at (770, 570)
		// falls inside it, and one at x 800 does not.
		pause.AddComponent<GuiRoot>().area = new Rect(740, 540, 60, 60);
		LevelClear clear = Make("clear", null, 0, 0, true, Tags.clear).AddComponent<LevelClear>();
		clear.panel = Make("panel", clear.gameObject, 0, 0, false);
		GameObject exiter = Make("exiter", null, 0, 0, false);
		exiter.AddComponent<Rigidbody>().useGravity = false;
		exiter.AddComponent<GuyExiter>().sparks = sparks;

		config = Make("config", null, 0, 0, true, Tags.guy_config).AddComponent<GuyConfigGUI>();
		config.gameGui = gui;
		config.guyExiter = exiter;
		config.tutorial = Make("tutorial", null, 0, 0);
		config.aClassLevel = "0:30:00";
		config.excludedGuiAreas = new[] { pause.GetComponent<GuiRoot>() };
	}

	// A named object at (x, y); art is a blank placeholder.
	static GameObject Make(string name, GameObject parent, float x, float y, bool active = true, string tag = "Untagged") {
		GameObject o = new GameObject(name) { tag = tag };
		o.transform.parent = parent?.transform;
		o.transform.localPosition = new Vector3(x, y, 0);
		// An inactive object skips Awake for components added later, so they wake only when it or
		// a copy of it is activated.
		o.SetActive(active);
		return o;
	}

	static void Box(string tag, float x, float y, float width, float height, bool trigger) {
		BoxCollider box = Make(tag, null, x, y, true, tag).AddComponent<BoxCollider>();
		box.size = new Vector3(width, height, 1);
		box.isTrigger = trigger;
	}

	static SphereCollider Sphere(string tag, float x, float y, bool trigger) {
		SphereCollider sphere = Make(tag, null, x, y, true, tag).AddComponent<SphereCollider>();
		sphere.isTrigger = trigger;
		return sphere;
	}

	static GuyBolls Ball(GameObject guy, float x) {
		GameObject ball = Make("ball", guy, x, -0.4f, true, Tags.guy_hand);
		ball.AddComponent<Rigidbody>();
		return ball.AddComponent<GuyBolls>();
	}

	static void Hand(string name, GameObject guy, float x, GuyBolls ball) {
		GameObject hand = Make(name, guy, x, 0.2f);
		Make("fill_plane", hand, x / 2, 0);
		Make("noray_out", hand, 0, 0, false);
		hand.AddComponent<GuyHands>().tboll = ball.transform;
	}

	/// <summary>
	/// A press and release at one point moves 0 units, which is under FingerController's 0.3-unit
	/// tap distance.
	/// </summary>
	public void Click(float x, float y) => Swipe(x, y, x, y);

	/// <summary>
	/// Takes two frames, the press frame and then the release frame, and the path between them is
	/// not seen; x 100 to 700 covers (700 - 100) / 60 = 10 units.
	/// </summary>
	public void Swipe(float x1, float y1, float x2, float y2) {
		Input.mousePosition = new Vector3(x1, y1, 0);
		Input.SetMouseButton(true);
		Engine.Step();
		Input.mousePosition = new Vector3(x2, y2, 0);
		Input.SetMouseButton(false);
		Engine.Step();
	}

	public void Press(KeyCode key, bool held) {
		Input.SetKey(key, held);
		Engine.Step();
	}

	public void Run(float seconds) {
		// Run 1 makes 50 steps, and anything under 0.01 s makes none; while paused the steps still
		// run, but game time stands still.
		for (int i = 0; i < Math.Round(seconds / 0.02f); i++) {
			Engine.Step();
		}
	}

	// What the screen would show.
	public string Screen() {
		// The ternary takes the whole concatenation, so lines and beam scale print only while the
		// guy exists; a destroyed guy compares equal to null.
		string s = guy == null ? "guy: gone\n" : $"guy: at {guy.transform.position}, energy {guy.GetComponent<GuyHits>().energy}\n"
			+ string.Concat(guy.GetCatchPoints().Where(c => c != null).Select(c => $"line: anchor {c.transform.position}, colour {c.color}\n"))
			+ $"beam area scale: {guy.transform.FindChild("fx_beam_area").localScale}\n";
		GameObject panel = GameObject.FindWithTag(Tags.clear).GetComponent<LevelClear>().panel;
		float time = GameObject.FindWithTag(Tags.time_stat).GetComponent<TimeStat>().CurrentTime;
		return s + $"lines left: {config.maxLinesCount}, counter {Shown(config.gameGui.counter)}\n"
			+ $"pause: {(Time.timeScale == 0 ? "on" : "off")}, exiter {Shown(config.guyExiter)}, clear screen {Shown(panel)}\n"
			+ $"time: {time:0.00}, A-class record {(GuyConfigGUI.LoadAClassLevel(Application.loadedLevelName) ? "kept" : "none")}";
	}

	static string Shown(GameObject o) => o != null && o.activeSelf ? "shown" : "hidden";
}
