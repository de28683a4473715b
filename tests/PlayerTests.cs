/*
 * Checks the player, the camera rig and the scenery in demoMain by running command scripts through
 * Game.Play and reading positions, rotations and fields from the printed shows. Tests that compare
 * two runs, such as a held jump against a tapped one, run each in its own game, so neither run
 * sees the other's state. Peak and Distance are small helpers over the numbers that Game.Position
 * and the output text yield.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class PlayerTests
{

	[Fact]
	public void WalksWithTheCameraTurnsToFaceItSlowsWithEtcAndIdlesAfterTenSeconds() {
		// Horizontal2 turns the camera for 27 frames, then Vertical walks for 30. Holding Etc for
		// 30 frames slows the walk, and a 0.05 reading is held for 32 frames. The final 620 frames
		// with no input are over ten seconds at 60 frames a second.
		string o = Game.Play("axis Horizontal2 1\nframes 27\naxis Horizontal2 0\naxis Vertical 1\nframes 30\nshow Player\npress Etc\nframes 30\nshow Player\n"
			+ "release Etc\naxis Vertical 0.05\nframes 2\nshow Player\nframes 30\nshow Player\naxis Vertical 0\nframes 620\nshow Player/Model\n");
		// The camera turned 90 degrees right, so forward on the stick walks along +x, facing it.
		float[] walked = Game.Position(o, "Player", 0);
		Assert.True(walked[0] > 12 && System.Math.Abs(walked[2]) < 0.5f, string.Join(",", walked));
		Assert.Contains("rotation (0.00, 90.00, 0.00)", o);
		// The distance covered in the 30 frames with Etc held must lie between 2 and 2.5 units.
		float slow = Game.Position(o, "Player", 1)[0] - walked[0];
		Assert.InRange(slow, 2f, 2.5f);
		// A reading under 0.1 counts as none.
		Assert.Equal(Game.Position(o, "Player", 2), Game.Position(o, "Player", 3));
		Assert.Contains("\"idle\": 1", Game.Field(o, "parameters"));
	}

	/// <summary>
	/// The highest y over every Player line in the output; the regex takes the second number inside
	/// the position brackets.
	/// </summary>
	static float Peak(string o) {
		return Regex.Matches(o, "^Player active .* position \\([^,]*, ([^,]*),", RegexOptions.Multiline)
			.Select(m => float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture)).Max();
	}

	[Fact]
	public void JumpIsHigherWhileHeldLandsWithItsSoundsAndFreezesAfterALongFall() {
		// Forty shows three frames apart cover 120 frames, which spans the whole jump and landing.
		string shows = string.Concat(Enumerable.Repeat("frames 3\nshow Player\n", 40));
		string held = Game.Play("press Jump\n" + shows);
		string tapped = Game.Play("press Jump\nframes 1\nrelease Jump\n" + shows);
		Assert.Contains("♪ Player jump", held);
		// Holding Jump must peak more than 3 units above a one-frame tap.
		Assert.True(Peak(held) > Peak(tapped) + 3, Peak(held) + " vs " + Peak(tapped));
		Assert.Equal(0f, Game.Position(held, "Player")[1], 2);
		Assert.Equal("Idle", Game.Field(held, "currentState"));
		Assert.Contains("♪ Foot step grass", held);
		// A long fall freezes the landing: the moment lies after the landing frame.
		Assert.True(Game.Number(held, "landTime") > 0);
		Assert.Equal(0f, Game.Number(tapped, "landTime"));
	}

	[Fact]
	public void FallingOffTheWorldPutsThePlayerBackAtTheOrigin() {
		// Walking left for 440 frames leaves the ground. 60 frames later y is below -20, and 120
		// frames after that the player is standing at y 0 again.
		string o = Game.Play("axis Horizontal -1\nframes 440\naxis Horizontal 0\nframes 60\nshow Player\nframes 120\nshow Player\n");
		Assert.True(Game.Position(o, "Player", 0)[1] < -20);
		float[] back = Game.Position(o, "Player", 1);
		Assert.Equal(0f, back[1], 2);
		Assert.True(back[0] > -100);
	}

	[Fact]
	public void CameraTurnsWithStickAndMouseEdgeSnapsBackAndFollowsThePlayer() {
		string o = Game.Play("mouse 1270 600\nframes 30\nshow Camera\npress F5\nframes 30\nshow Camera\nmouse 640 360\npress Camera Snap\nframes 60\nshow Camera\n"
			+ "axis Vertical2 1\nframes 20\naxis Vertical2 0\naxis Vertical 1\nframes 10\naxis Vertical 0\nframes 1\nshow Camera\nshow Player\n");
		// The mouse at x 1270 sits at the edge of the 1280-wide window, so it turns the camera. F5
		// then turns MOUSE off and the rotation holds. Camera Snap with the mouse centred zeroes
		// it.
		Assert.NotEqual("(0.00, 0.00, 0.00)", Game.Field(o, "rotMove", 0));
		Assert.Equal("False", Game.Field(o, "MOUSE", 1));
		Assert.Equal(Game.Field(o, "rotMove", 0), Game.Field(o, "rotMove", 1));
		Assert.Equal("(0.00, 0.00, 0.00)", Game.Field(o, "rotMove", 2));
		// After the walk, the rig's z matches the player's and its y sits 7 units above, so the
		// rig follows on the last frame.
		float[] rig = Game.Position(o, "Camera"), player = Game.Position(o, "Player");
		Assert.Equal(player[2], rig[2], 2);
		Assert.Equal(player[1] + 7, rig[1], 2);
		Assert.StartsWith("(50.00, 0.00, 0.00)", Game.Field(o, "rotMove", 3));
	}

	[Fact]
	public void PitchIsClampedAndTheCameraDistanceFollowsIt() {
		// Vertical2 is held one way for 120 frames and the other way for 240. Main Camera is shown
		// after each hold, and the rig at the end.
		string o = Game.Play("axis Vertical2 1\nframes 120\nshow Camera/Main Camera\naxis Vertical2 -1\nframes 240\nshow Camera/Main Camera\nshow Camera\n");
		Assert.Contains("(-40.00, 0.00, 0.00)", Game.Field(o, "rotMove"));
		Assert.Contains("rotation (65.00, 0.00, 0.00)", o);
		float[] rig = Game.Position(o, "Camera"), low = Game.Position(o, "Main Camera", 0), high = Game.Position(o, "Main Camera", 1);
		// The camera sits 20 units from the rig at the first reading and 7 at the second.
		Assert.Equal(20f, Distance(rig, low), 2);
		Assert.Equal(7f, Distance(rig, high), 2);
	}

	static float Distance(float[] a, float[] b) {
		// Euclidean distance over paired coordinates; Zip stops at the shorter array.
		return (float)System.Math.Sqrt(a.Zip(b, (x, y) => (x - y) * (x - y)).Sum());
	}

	[Fact]
	public void TheWallBetweenCameraAndPlayerIsHiddenOnlyWhileACastMeetsIt() {
		// Both casts meet the Wall at the start; after a quarter turn one does, and it stays hidden.
		string o = Game.Play("show Wall\nshow Camera\naxis Horizontal2 1\nframes 12\naxis Horizontal2 0\nframes 1\nshow Wall\nshow Camera\n"
			+ "axis Horizontal2 1\nframes 1\naxis Horizontal2 0\nframes 1\nshow Wall\n");
		// hitWall lists what each cast met. The enabled indexes count every enabled line across
		// all five shows, Wall and Camera alike.
		Assert.Equal("[Wall, Wall]", Game.Field(o, "hitWall", 0));
		Assert.Equal("False", Game.Field(o, "enabled", 1));
		Assert.Equal("[null, Wall]", Game.Field(o, "hitWall", 1));
		Assert.Equal("False", Game.Field(o, "enabled", 3));
		Assert.Equal("True", Game.Field(o, "enabled", 5));
	}

	[Fact]
	public void FootstepsPlayTheSurfaceLandedOnButNotInTheFirstSecond() {
		string o = Game.Play("press Jump\nframes 1\nrelease Jump\nframes 60\naxis Vertical 1\nframes 36\naxis Vertical 0\nframes 2\n"
			+ "press Jump\nframes 1\nrelease Jump\nframes 60\npress Jump\nframes 1\nrelease Jump\nframes 60\n");
		// Every footstep line in output order: one jump on the starting ground, then a 36-frame
		// walk, then two jumps where the walk ended.
		string[] steps = o.Split('\n').Where(l => l.StartsWith("♪ Foot")).ToArray();
		// Each landing is a trigger exit and a new enter; none was heard when the level began.
		Assert.Equal(new[] { "♪ Foot step grass", "♪ Foot step sand", "♪ Foot step sand" }, steps);
	}

	[Fact]
	public void PushBlockBacksTheIdlePlayerOffAndTheBeamBacksOffASwing() {
		string o = Game.Play("axis Vertical 1\nframes 24\naxis Vertical 0\nframes 31\nshow Player\naxis Vertical -1\nframes 4\naxis Vertical 0\nframes 2\nshow Player\n"
			+ "frames 30\nshow Player\npress Attack\nframes 20\nshow Player\n");
		// After walking forward for 24 frames and waiting 31, z lies between 9.5 and 10, so the
		// block has backed the player off.
		Assert.InRange(Game.Position(o, "Player", 0)[2], 9.5f, 10f);
		// Standing under the Beam does nothing; a swing is pushed back until the head is out.
		Assert.Equal(Game.Position(o, "Player", 1), Game.Position(o, "Player", 2));
		// Facing back (-z) under the Beam, the swing is pushed along +z until the head is out.
		Assert.True(Game.Position(o, "Player", 3)[2] > 9.5f);
	}

	[Fact]
	public void EyesBlinkSwingsSetTheFaceAndQuittingPutsTheMaterialsBack() {
		// 120 shows three frames apart cover 360 frames, enough for a blink to be caught in at
		// least one of them.
		string blinks = Game.Play(string.Concat(Enumerable.Repeat("frames 3\nshow Player\n", 120)));
		Assert.Contains("mainTextureOffset: (0.00, -0.25)", string.Join("\n", blinks.Split('\n').Where(l => l.StartsWith("    matEyes = "))));
		// Ten frames into a swing, the mouth and eyes have moved to other offsets.
		// OnApplicationQuit, called directly, sets both back to zero.
		string o = Game.Play("press Attack\nframes 10\nshow Player\nclick Player OnApplicationQuit\nshow Player\n");
		Assert.Contains("mainTextureOffset: (0.00, 0.75)", Game.Field(o, "matMouth", 0));
		Assert.Contains("mainTextureOffset: (0.00, -0.12)", Game.Field(o, "matEyes", 0));
		Assert.Contains("mainTextureOffset: (0.00, 0.00)", Game.Field(o, "matMouth", 1));
		Assert.Contains("mainTextureOffset: (0.00, 0.00)", Game.Field(o, "matEyes", 1));
	}

	[Fact]
	public void SceneryMoves() {
		// Elevator is shown three times, 30 and then 60 frames apart; the Mouse X input at the end
		// moves Orbit.
		string o = Game.Play("show Elevator\nframes 30\nshow Elevator\nframes 60\nshow Elevator\nshow Sturm\nshow Water\nshow Skybox\nshow Orbit\naxis Mouse X 10\nframes 3\nshow Orbit\n");
		Assert.NotEqual(Game.Position(o, "Elevator", 0)[1], Game.Position(o, "Elevator", 1)[1]);
		Assert.True(Game.Position(o, "Elevator", 2)[1] < Game.Position(o, "Elevator", 1)[1] + 5);
		Assert.DoesNotContain("rotation (0.00, 0.00, 0.00)", o.Substring(o.IndexOf("Sturm active")).Split('\n')[0]);
		Assert.DoesNotContain("mainTextureOffset: (0.00, 0.00)", Game.Field(o, "matWater"));
		Assert.NotEqual(0f, Game.Number(o, "rot"));
		float[] before = Game.Position(o, "Orbit", 0), after = Game.Position(o, "Orbit", 1);
		// Orbit must land exactly on these coordinates, with its height unchanged.
		Assert.Equal(new[] { 11.06f, 4.47f, -20f }, after);
		Assert.Equal(before[1], after[1]);
	}
}
