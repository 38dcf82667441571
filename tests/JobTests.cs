/*
 * Drives a level with clicks, swipes and key presses given in screen pixels, advances it in timed
 * runs, and checks the guy's lines, hands, energy, pause, finish and records against the scene's
 * objects. Each test starts from the level built in the field and run for 0.02 s, and several
 * replace it with a new level partway through to check a second case. The helpers find the guy's
 * children by slash-separated paths, count active objects by name and fetch components by tag.
 */
using System.Linq;
using Quantized.Game.Adverts;
using Quantized.Game.Singleton;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays a fresh level as the start builds it.
public class JobTests {
	/// <summary>
	/// Reassigned inside some tests; a level made there has not been run before it is used.
	/// </summary>
	Level l = new Level();

	/// <summary>
	/// xUnit builds a new instance per test, so each test gets its own level, already stepped once
	/// so start-up has run.
	/// </summary>
	public JobTests() => l.Run(0.02f);

	/// <summary>
	/// Passes when the two points lie closer than within, 0.05 by default.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual, float within = 0.05f) => Assert.True((expected - actual).magnitude < within);

	/// <summary>
	/// Each path segment is looked up under the previous transform, starting at the guy.
	/// </summary>
	GameObject Child(string path) => path.Split('/').Aggregate(l.guy.transform, (t, name) => t.FindChild(name)).gameObject;

	GuyHands Hand(int n) => Child("hand_" + n).GetComponent<GuyHands>();

	/// <summary>
	/// Built anew on every read, so an index taken after a throw or cut refers to the lines as they
	/// are then.
	/// </summary>
	CatchPoint[] Lines => l.guy.GetCatchPoints().ToArray();

	/// <summary>
	/// Checks only each object's own active flag, not its parents'.
	/// </summary>
	static int Alive(string name) => Engine.objects.Count(o => o.name == name && o.activeSelf);

	static T Tagged<T>(string tag) => GameObject.FindWithTag(tag).GetComponent<T>();

	// A line to the ceiling at x (pixels), then the start line cut.
	void Swing(float x) {
		l.Click(x, 540);
		l.Swipe(370, 450, 430, 450);
	}

	[Fact]
	public void ThrowAnchorsALineInReachAndFlashesOutOfReach() {
		l.Click(0, 0);
		Assert.True(Child("fx_beam_area/noray_far").activeSelf);
		l.Click(700, 540);
		// The new line lands at (5, 4, 0) and becomes the second entry, while the start line stays
		// first.
		Near(new Vector3(5, 4, 0), Lines[1].transform.position);
		Assert.Equal(new[] { CatchPoint.LAST_LINE_COLOR, CatchPoint.SECOND_LINE_COLOR }, Lines.Select(c => c.color));
		Assert.Same(Lines[1].transform, Hand(2).beam);
		Assert.Equal(9, l.config.maxLinesCount);
	}

	[Fact]
	public void SwipeCutsTheCrossedLineOnlyAndShortensTheOthers() {
		l.Click(700, 540);
		float length = (Lines[1].transform.position - l.guy.transform.position).magnitude;
		// A swipe that crosses neither line leaves both, as the count of 2 checks.
		l.Swipe(500, 450, 560, 450);
		Assert.Equal(2, Lines.Length);
		l.Swipe(370, 450, 430, 450);
		l.Run(0.2f);
		Assert.Equal(CatchPoint.LAST_LINE_COLOR, Assert.Single(Lines).color);
		// The remaining line has been pulled in by more than 0.2 within 0.2 s.
		Assert.True((Lines[0].transform.position - l.guy.transform.position).magnitude < length - 0.2f);
		Assert.True(l.config.tutorial == null);
	}

	[Fact]
	public void SpaceDropsTheOldestLineOncePerPressAndDestroyMeDropsAll() {
		l.Click(700, 540);
		CatchPoint second = Lines[1];
		// The key stays held for 0.5 s yet only one line goes, so dropping acts once per press.
		l.Press(KeyCode.Space, true);
		l.Run(0.5f);
		Assert.Same(second, Assert.Single(Lines));
		Assert.Equal(CatchPoint.LAST_LINE_COLOR, second.color);
		l.guy.DestroyMe();
		l.Run(0.02f);
		Assert.True(l.guy == null && second == null);
	}

	[Fact]
	public void TheLastLineStopsThrowingUntilLinesAreAdded() {
		l.config.maxLinesCount = 1;
		Swing(700);
		// With the limit at 1, that throw uses it up and the counter shows.
		l.Run(1);
		Assert.True(l.config.gameGui.counter.activeSelf);
		Near(Vector3.zero, Child("fx_beam_area").transform.localScale);
		l.Click(250, 540);
		Assert.True(Child("hand_1/noray_out").activeSelf);
		// From 0, adding 2 allows the next throw, which leaves the limit at 1 beside 2 lines.
		l.config.AddLinesCount(2);
		Assert.False(l.config.gameGui.counter.activeSelf);
		l.Click(250, 540);
		Assert.Equal((2, 1), (Lines.Length, l.config.maxLinesCount));
	}

	[Fact]
	public void HandsAimAtBeamOrBallAndHandBackAnInactiveBeam() {
		l.Run(1);
		foreach (GuyHands hand in new[] { Hand(1), Hand(2) }) {
			// Each hand's left axis points at its beam, or at its ball when it has no beam.
			Near(((hand.beam ?? hand.tboll).position - hand.transform.position).normalized, hand.transform.rotation * Vector3.left);
		}
		// Deactivating the object above hand 1's beam clears every line within two 0.02 s frames.
		Hand(1).beam.parent.gameObject.SetActive(false);
		l.Run(0.04f);
		Assert.Empty(Lines);
	}

	[Fact]
	public void JumpButtonAndSawMakeTheGuyJump() {
		Swing(250);
		l.Run(2);
		Assert.Equal(1, Alive("hit_saw"));
		l = new Level();
		// This point is taken as the jump button; the check is an upward speed above 3.
		l.Click(400, 290);
		Assert.True(l.guy.rigidbody.velocity.y > 3);
	}

	[Fact]
	public void BallsKeepRoundTheGuy() {
		Transform a = Hand(1).tboll, b = Hand(2).tboll;
		float rest = (a.position - l.guy.transform.position).magnitude;
		// The two balls are stacked, then must separate and return to within 0.2 of their rest
		// distance.
		a.position = b.position;
		l.Run(3);
		Assert.True((a.position - b.position).magnitude > 0.5f);
		Assert.InRange((a.position - l.guy.transform.position).magnitude, rest - 0.2f, rest + 0.2f);
	}

	[Fact]
	public void SpiderWallAndHitForcePushTheGuyBackWithSparks() {
		l.Press(KeyCode.Space, true);
		// Runs 0.02 s frames until the predicate holds, at most 100 frames (2 s), since Contains
		// stops at the first match.
		Assert.Contains(Enumerable.Range(0, 100), i => { l.Run(0.02f); return l.guy.rigidbody.velocity.y > 5; });
		Assert.Equal(2, Alive("sparks")); // the dropped line's and the hit's
		l = new Level();
		Swing(550);
		Assert.Contains(Enumerable.Range(0, 100), i => { l.Run(0.02f); return l.guy.rigidbody.velocity.x < -5; });
		GuyHits hits = l.guy.GetComponent<GuyHits>();
		Vector3 v = hits.rigidbody.velocity;
		hits.HitForce(Vector3.right, 1);
		// A force of 1 along right adds 10 to the velocity.
		Near(v + Vector3.right * 10, hits.rigidbody.velocity);
		hits.addEnergy(3);
		// Energy is clamped at the maximum.
		Assert.Equal(GuyHits.MAX_ENERGY, hits.energy);
	}

	[Fact]
	public void AtZeroEnergyTheGuyExplodesOnce() {
		l.guy.GetComponent<GuyHits>().TakeEnery(GuyHits.MAX_ENERGY);
		// A further hit at zero energy must not start a second explosion.
		l.guy.GetComponent<GuyHits>().TakeEnery();
		l.Run(0.1f);
		Assert.Equal(1, Alive("parts [instance]"));
		Assert.Equal(1, SingleDontDestroy<AdvertAdmob>.instance.interstitialsPrepared);
		Assert.NotEqual(Vector3.zero, Camera.main.transform.position);
		l.Press(KeyCode.Escape, true);
		// Escape after the explosion does not pause.
		Assert.Equal(1, Time.timeScale);
		l.Run(1);
		Near(Vector3.zero, Camera.main.transform.position, 0.001f);
		l = new Level();
		Swing(100);
		l.Run(2);
		// A line at x 100 leads the guy to his death within 2 s.
		Assert.True(l.guy == null);
	}

	[Fact]
	public void FinishBringsTheExiterAndTheClearScreen() {
		Swing(700);
		l.Run(1.5f);
		Assert.True(l.guy == null && l.config.guyExiter.activeSelf);
		l.Run(0.5f);
		Assert.True(Tagged<LevelClear>(Tags.clear).panel.activeSelf);
		Assert.True(GuyConfigGUI.LoadAClassLevel("level_1_1"));
		// The timer is read after the finish; pressing Escape and running 2 s must neither pause
		// nor move it.
		float stopped = Tagged<TimeStat>(Tags.time_stat).CurrentTime;
		l.Press(KeyCode.Escape, true);
		l.Run(2);
		Assert.Equal((1f, stopped), (Time.timeScale, Tagged<TimeStat>(Tags.time_stat).CurrentTime));
		Assert.True(l.config.guyExiter == null);
	}

	[Fact]
	public void AClassRecordIsKeptWithinTheLevelsTimeForLevelNamesOnly() {
		l.Run(1);
		GuyConfigGUI.SaveAClassLevel("level_1_1");
		Assert.True(GuyConfigGUI.LoadAClassLevel("level_1_1"));
		l = new Level();
		// With this limit set, the same one-second run no longer saves a record under that name.
		l.config.aClassLevel = "0:00:50";
		l.Run(1);
		GuyConfigGUI.SaveAClassLevel("level_1_1");
		Assert.False(GuyConfigGUI.LoadAClassLevel("level_1_1"));
		Assert.Null(TimeStat.GetLevelNumber("menu"));
		TimeStat.LevelNumber n = TimeStat.GetLevelNumber("level_2_7");
		// A name of the form level_W_L gives word W and level L; other names give null.
		Assert.Equal((2, 7), (n.word, n.level));
	}

	[Fact]
	public void SpiderTurnsAndEndsOnTheExactAngle() {
		EnemySpider_Root spider = Tagged<EnemySpider_Root>(Tags.enemy_spider);
		int calls = 0;
		// The inner turn starts from the outer turn's callback, and the counter shows that
		// callback runs once.
		spider.TurnMeLeft(() => spider.TurnMeRight(() => calls++));
		l.Run(0.5f);
		Near(Vector3.left, spider.transform.rotation * new Vector3(0, 0, 1));
		l.Run(1.02f);
		Near(Vector3.left, spider.transform.rotation * new Vector3(0, 0, 1));
		l.Run(0.6f);
		Assert.Equal(1, calls);
		// Exact equality of the raw quaternion, so the turn must end on the angle and not merely
		// near it.
		Assert.Equal(Quaternion.identity.q, spider.transform.localRotation.q);
		spider.TurnMeLeft(null);
		l.Run(1.1f);
		Assert.Equal(Quaternion.Euler(0, -180, 0).q, spider.transform.localRotation.q);
	}

	[Fact]
	public void BeamAreaScalesEasesAndFlashes() {
		GameObject area = Child("fx_beam_area");
		// Both expected scales equal the beam distance divided by 12.5: 10.5 gives 0.84 and 12.5
		// gives 1.
		Near(new Vector3(0.84f, 0.84f, 0), area.transform.localScale, 0.001f);
		l.guy.BeamDistance = 12.5f;
		area.SendMessage("HideBeam");
		l.Run(1.5f);
		Near(Vector3.zero, area.transform.localScale);
		area.SendMessage("ShowBeam");
		l.Run(1.5f);
		Near(new Vector3(1, 1, 0), area.transform.localScale);
		area.SendMessage("ShowNoBeam");
		Assert.True(Child("fx_beam_area/noray_far").activeSelf);
		l.Run(0.5f);
		// The out-of-reach flash switches itself off within 0.5 s.
		Assert.False(Child("fx_beam_area/noray_far").activeSelf);
	}

	[Fact]
	public void GizmosDrawTheStartBeamsAndBeamDistance() {
		Engine.DrawGizmos();
		Vector3 guy = l.guy.transform.position;
		// Gizmos are checked as recorded strings: a white unit ray straight up from the guy and a
		// black wire sphere of radius 10.5.
		Assert.Contains($"ray {guy} (0.00, 1.00, 0.00) {Color.white}", Gizmos.drawn);
		Assert.Contains($"wire sphere {guy} {10.5f} {Color.black}", Gizmos.drawn);
	}

	[Fact]
	public void EscapePausesAndResumesUntilLocked() {
		l.Press(KeyCode.Escape, true);
		Vector3 at = l.guy.transform.position;
		l.Run(1);
		Assert.Equal(at, l.guy.transform.position);
		// The key is released between presses so that each press counts as a new one.
		l.Press(KeyCode.Escape, false);
		l.Press(KeyCode.Escape, true);
		Assert.Equal(1, Time.timeScale);
		// After the pause is locked, a press no longer pauses.
		GameObject.FindWithTag(Tags.pause).SendMessage("LockPause");
		l.Press(KeyCode.Escape, false);
		l.Press(KeyCode.Escape, true);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void ForceDirectionPushesAwayFromTheNearestSideAndUpOnATie() {
		Vector3[] contacts = { new Vector3(-1, 0.2f, 0), new Vector3(1, 0.2f, 0), new Vector3(0.2f, 1, 0), new Vector3(0.2f, -1, 0), new Vector3(1, 1, 0) };
		// Each direction points away from the larger axis of the contact: (-1, 0.2) gives right
		// and (0.2, 1) gives down, while the tie (1, 1) gives up.
		Assert.Equal(new[] { Vector3.right, Vector3.left, Vector3.down, Vector3.up, Vector3.up }, contacts.Select(GuyHits.FindForceDirection));
	}

	[Fact]
	public void ShowSparksRefusesTapsWithBothHandsBusyAndAddLinesCountWhileLinesAreLeftOnlyAdds() {
		Assert.False(l.guy.ShowSparks());
		l.Click(700, 540);
		Assert.True(l.guy.ShowSparks());
		l.config.AddLinesCount(2);
		// The starting limit of 9 rises to 11.
		Assert.Equal(11, l.config.maxLinesCount);
	}

	[Fact]
	public void ProtectBeamClampsTheLimitAt999() {
		foreach ((int set, int kept) in new[] { (5, 5), (5000, 999), (0, 0) }) {
			l = new Level();
			l.config.maxLinesCount = set;
			// The limit is clamped on the first run: 5000 becomes 999, while 5 and 0 stay.
			l.Run(0.02f);
			Assert.Equal(kept, l.config.maxLinesCount);
		}
		l.Click(250, 540);
		// The last loop leaves the limit at 0, so the click adds no line and only the start line
		// remains.
		Assert.Single(Lines);
	}
}
