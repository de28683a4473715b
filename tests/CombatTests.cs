/*
 * Plays scripted input through Game.Play and checks the output text for combat: the cane combo and
 * its hit sounds, knockback, both enemies' radar, minions, fireballs and deaths, the explosion
 * effect, drops and their pickup, player damage states and game over. A script is a string of
 * lines such as axis, press, frames and show, and the show lines put an object's state into the
 * output that the asserts read afterwards. The movement constants set the player's position and
 * facing before a test's own steps. So their frame counts and the positions and timings the tests
 * assert depend on each other, and changing one means retuning the other.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class CombatTests
{

	/// <summary>
	/// Taps left for two frames, then waits two, to turn the player toward the dummy on -x without
	/// moving far; the knockback test counts on that facing.
	/// </summary>
	const string FaceDummy = "axis Horizontal -1\nframes 2\naxis Horizontal 0\nframes 2\n";
	/// <summary>
	/// Three presses 20 and 25 frames apart, each late enough to chain the next swing, then 70
	/// frames for the third swing to end; a 5-frame gap is too early, as the test below shows.
	/// </summary>
	const string Combo = "press Attack\nframes 20\npress Attack\nframes 25\npress Attack\nframes 70\n";
	// Around Amistal's radar to its back, facing it.
	const string BehindAmistal = "axis Horizontal -1\nframes 64\naxis Horizontal 0\naxis Vertical 1\nframes 139\naxis Vertical 0\n"
		+ "axis Horizontal 1\nframes 64\naxis Horizontal 0\naxis Vertical -1\nframes 2\naxis Vertical 0\nframes 2\n";
	// Around Orudakoitan's radar to its back, facing it.
	const string BehindOrudakoitan = "axis Horizontal 1\nframes 128\naxis Horizontal 0\naxis Vertical 1\nframes 116\naxis Vertical 0\n"
		+ "axis Horizontal -1\nframes 56\naxis Vertical -1\nframes 2\naxis Horizontal 0\naxis Vertical 0\nframes 2\n";
	// In front of Amistal, inside its radar's radius.
	const string InFrontOfAmistal = "axis Vertical 1\nframes 80\naxis Vertical 0\n";
	// In front of Orudakoitan, clear of Amistal's radar.
	const string InFrontOfOrudakoitan = "axis Horizontal 1\nframes 64\naxis Horizontal 0\naxis Vertical 1\nframes 60\naxis Vertical 0\n";

	/// <summary>
	/// Taps right the same way to face the rock that the combo tests strike.
	/// </summary>
	const string FaceRock = "axis Horizontal 1\nframes 2\naxis Horizontal 0\nframes 2\n";

	[Fact]
	public void ComboChainsThreeSwingsEachStrikingTheRockOnceWithASpark() {
		string o = Game.Play(FaceRock + "show Player/Cane\n" + Combo + "show Player/Cane\n");
		Assert.True(o.IndexOf("♪ Model swing1") < o.IndexOf("♪ Model swing2") && o.IndexOf("♪ Model swing2") < o.IndexOf("♪ Model swing3"));
		Assert.Equal(3, Game.Count(o, "♪ Cane hit normal"));
		// The collider is on only during a swing; each hit took a spark from the pool, which grew by one.
		Assert.Equal(2, Regex.Matches(o, "^  CapsuleCollider \\(disabled\\)", RegexOptions.Multiline).Count);
		Assert.Equal("[Particle(Clone), Particle(Clone)]", Game.Field(o, "pool", 0));
		Assert.Equal("[Particle(Clone), Particle(Clone), Particle(Clone)]", Game.Field(o, "pool", 1));
	}

	[Fact]
	public void ASecondPressBeforeTheComboWindowIsIgnored() {
		// The second press comes only 5 frames after the first, well before the 20-frame gap the
		// Combo uses, so one swing and one hit follow.
		string o = Game.Play(FaceRock + "press Attack\nframes 5\npress Attack\nframes 60\n");
		Assert.Contains("♪ Model swing1", o);
		Assert.DoesNotContain("♪ Model swing2", o);
		Assert.Equal(1, Game.Count(o, "♪ Cane hit normal"));
	}

	[Fact]
	public void TheWallGivesItsOwnHitSound() {
		// Backs toward -z for 10 frames to reach the wall before swinging; only the metal hit
		// sound is checked.
		Assert.Contains("♪ Cane hit metal", Game.Play("axis Vertical -1\nframes 10\naxis Vertical 0\nframes 2\npress Attack\nframes 40\n"));
	}

	[Fact]
	public void AHitKnocksTheDummyAwayByItsDamage() {
		string o = Game.Play(FaceDummy + "press Attack\nframes 7\nshow Dummy\n");
		Assert.Contains("♪ Cane cane hit", o);
		// 30 x damage 10 as force over one physics step: 6 units a second away from the player (-x).
		float[] v = Game.Vector(Game.Field(o, "velocity"));
		// The lower bound allows the speed to have dropped a little by the time show runs; z must
		// stay 0 to three decimals, so the push is straight along x.
		Assert.InRange(v[0], -6.01f, -5.5f);
		Assert.Equal(0f, v[2], 3);
	}

	[Fact]
	public void AmistalIsStruckOnceASwingThenSpinsInABigExplosionExplodesAndDrops() {
		// A show after each swing and one after the death: hp reads 20 after the first swing and 0
		// after the second, one strike per swing.
		string o = Game.Play(BehindAmistal + "press Attack\nframes 20\nshow Amistal\npress Attack\nframes 25\nshow Amistal\nframes 70\nshow Amistal\nshow\n");
		Assert.Equal("20", Game.Field(o, "hp", 0));
		Assert.Equal("0", Game.Field(o, "hp", 1));
		Assert.Equal("4", Game.Field(o, "deathSpinMulti", 1));
		Assert.Contains("♪ ExplosionBig(Clone) explosion", o);
		// The last "Amistal " in the output belongs to the final show's line, which must read
		// inactive.
		Assert.StartsWith("Amistal inactive", o.Substring(o.LastIndexOf("Amistal ")));
		Assert.Contains("  Explosion(Clone) (0.00, 3.00, 60.00)", o);
		// Counted across the whole output, so at least two pickup lines must appear.
		Assert.True(Regex.Matches(o, "^  Pickup\\(Clone\\)", RegexOptions.Multiline).Count >= 2);
	}

	[Fact]
	public void RadarSpotsThePlayerInFrontPulsesTheHudAndClearsOutsideTheGrownRadius() {
		// The first pair of shows comes 10 frames after walking into the radar, the second after
		// backing away for 30 frames and waiting 5.
		string o = Game.Play(InFrontOfAmistal + "frames 10\nshow Canvas/EnergyBar/Spotted\nshow Amistal/Radar\n"
			+ "axis Vertical -1\nframes 30\naxis Vertical 0\nframes 5\nshow Canvas/EnergyBar/Spotted\nshow Amistal/Radar\n");
		Assert.Contains("♪ EnergyBar spotted", o);
		Assert.Contains("♪ Amistal spawn", o);
		// RGBA is stripped so the color parses as a vector; element 3 is alpha, caught mid-pulse
		// between 0.5 and 0.99.
		Assert.InRange(Game.Vector(Game.Field(o, "color", 0).Replace("RGBA", ""))[3], 0.5f, 0.99f);
		// The radius reads 35 while the player is spotted and 25 after, so backing away took the
		// player past even the grown radius before spotted turned false.
		Assert.Equal("35", Game.Field(o, "radius", 0));
		Assert.Equal("RGBA(0.000, 0.000, 0.000, 0.000)", Game.Field(o, "color", 1));
		Assert.Equal("25", Game.Field(o, "radius", 1));
		Assert.Equal("False", Game.Field(o, "spotted", 1));
	}

	[Fact]
	public void AmistalSpawnsAlternatingMinionsThatFlyAtThePlayerAndExplodeHurtingOnce() {
		// 75 frames after entering the radar, then 30 energy-bar shows 5 frames apart, 150 frames
		// in all, so minions can reach the player and explode.
		string o = Game.Play(InFrontOfAmistal + "frames 75\nshow\n" + string.Concat(Enumerable.Repeat("frames 5\nshow Canvas/EnergyBar\n", 30)));
		// Coordinates of each AmistalSpawn clone line, in the order they appear.
		float[][] minions = Regex.Matches(o, "^  AmistalSpawn\\(Clone\\) \\(([^)]*)\\)", RegexOptions.Multiline).Select(m => Game.Vector(m.Groups[1].Value)).ToArray();
		// The first minion listed has x below -2 and the second x above 1, so they head to
		// opposite sides.
		Assert.True(minions[0][0] < -2 && minions[1][0] > 1, "right goal, then left");
		Assert.Contains("♪ Player hurt", o);
		// The first hit is the explosion's 20, once: it stays 130 while the explosion still covers the player.
		string[] energy = Regex.Matches(o, "^    energy = (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value.TrimEnd('\r')).SkipWhile(e => e == "150").ToArray();
		// Readings at full 150 are skipped, so these are the first three after the hit, 5 frames
		// apart: 150 - 20 = 130 each time.
		Assert.Equal(new[] { "130", "130", "130" }, energy.Take(3));
	}

	[Fact]
	public void AFullFixedPoolGivesNoMinionAndIsReused() {
		// Spotted, then at the edge of the grown radius: the minions fly long, all three are out.
		string o = Game.Play(InFrontOfAmistal + "frames 2\naxis Vertical -1\nframes 22\naxis Vertical 0\nframes 245\nshow Amistal\nframes 60\n");
		// Only the output before the show after 269 frames, which prints "Amistal active", is
		// searched; three spawn sounds there mean the three minions are all out.
		string first = o.Substring(0, o.IndexOf("Amistal active"));
		Assert.Equal(3, Game.Count(first, "♪ Amistal spawn"));
		// The pool still holds exactly three clones, so no fourth was made while all three were
		// out.
		Assert.Equal("[AmistalSpawn(Clone), AmistalSpawn(Clone), AmistalSpawn(Clone)]", Game.Field(o, "pool"));
	}

	[Fact]
	public void OrudakoitanShootsFireballsThatHurtAndDiesFromItsBodyUpThroughItsHead() {
		// A separate run: 80 frames in front of Orudakoitan end at energy 120, 30 below the full
		// 150 from one fireball.
		string shot = Game.Play(InFrontOfOrudakoitan + "frames 80\nshow Canvas/EnergyBar\n");
		Assert.Contains("♪ Player hurt", shot);
		Assert.Equal("120", Game.Field(shot, "energy"));
		// Second run: one swing from behind, shows of the base and head 12 frames later, then a
		// full listing 30 frames after that.
		string o = Game.Play(BehindOrudakoitan + "press Attack\nframes 12\nshow Orudakoitan/Model/orudakoitanBase\nshow Orudakoitan/Model/orudakoitanHead\nframes 30\nshow\n");
		// The base is already inactive while the head is still between heights 0.5 and 5.2, so the
		// death works upward from the body.
		Assert.StartsWith("orudakoitanBase inactive", o.Substring(o.IndexOf("orudakoitanBase ")));
		Assert.InRange(Game.Position(o, "orudakoitanHead")[1], 0.5f, 5.2f);
		// Two explosions at the same x and z, one at ground level and one 3 up.
		Assert.Contains("  Explosion(Clone) (30.00, 0.00, 50.00)", o);
		Assert.Contains("  Explosion(Clone) (30.00, 3.00, 50.00)", o);
		// After the last scene header, no top-level Orudakoitan line is left in the listing.
		Assert.DoesNotContain("\nOrudakoitan (", o.Substring(o.LastIndexOf("scene demoMain time")));
		Assert.Equal(2, Regex.Matches(o, "^  Pickup\\(Clone\\)", RegexOptions.Multiline).Count);
	}

	[Fact]
	public void TheDeathExplosionGrowsSparksAndFadesItsHaze() {
		const string show = "show Pool - Explosion/Explosion(Clone)\n";
		string o = Game.Play(BehindOrudakoitan + "press Attack\nframes 8\n" + show + "frames 20\n" + show + "frames 50\n" + show
			+ "show Pool - Explosion/Explosion(Clone)/explosionSparks\nframes 60\n" + show);
		// Pairs each explosion line's active state with the x of its scale.
		string[] states = Regex.Matches(o, "^Explosion\\(Clone\\) (\\w+) .* scale \\(([^,]*),", RegexOptions.Multiline).Select(m => m.Groups[1].Value + " " + m.Groups[2].Value).ToArray();
		// 8 frames in, the scale x still starts with 0, so the explosion is growing; the later
		// shows find it at its full 5.00, the last one also inactive.
		Assert.Matches("^active 0\\.", states[0]);
		Assert.Equal(new[] { "active 5.00", "active 5.00", "inactive 5.00" }, states.Skip(1));
		// Haze alpha at each show: above 0.9 at the second and between 0 and 0.5 at the third, so
		// the haze fades out but is not gone yet.
		float[] haze = Regex.Matches(o, "^    hazeColor = RGBA\\((.*)\\)$", RegexOptions.Multiline).Select(m => Game.Vector(m.Groups[1].Value)[3]).ToArray();
		Assert.True(haze[1] > 0.9f && haze[2] < 0.5f && haze[2] > 0, string.Join(", ", haze));
		// The regex needs a scale x from 1.1 to 1.9, so the sparks have grown past their starting
		// size.
		Assert.Matches("scale \\(1\\.[1-9]", o.Split('\n').First(l => l.StartsWith("explosionSparks ")));
	}

	/// <summary>
	/// Two swings from behind Amistal, then 200 frames for it to die and its drops to settle.
	/// </summary>
	const string KillAmistalFromBehind = BehindAmistal + "press Attack\nframes 20\npress Attack\nframes 200\n";

	[Fact]
	public void TouchingADropAddsItsZennyWithItsSoundAndTheCollectClipEndsIt() {
		// Amistal's first drop (50 zenny) has come to rest at (23.64, 0, 49.91); the player is at (0.47, 0, 63.47).
		string o = Game.Play(KillAmistalFromBehind + "show Pool - Pickup/Pickup(Clone)\naxis Horizontal 1\nframes 50\naxis Horizontal 0\naxis Vertical -1\nframes 29\naxis Vertical 0\nframes 10\n"
			+ "show Canvas/EnergyBar\nshow Pool - Pickup/Pickup(Clone)\nframes 30\nshow Pool - Pickup/Pickup(Clone)\n");
		Assert.Equal("Zenny", Game.Field(o, "myType", 0));
		Assert.Contains("♪ EnergyBar zenny pickup", o);
		Assert.Equal("50", Game.Field(o, "zenny"));
		// The first pickup line after "zenny = 50" must still be active, since the pickup stays
		// while its collect clip plays; only the final show, 30 frames later, finds it inactive.
		Assert.StartsWith("Pickup(Clone) active", o.Substring(o.IndexOf("Pickup(Clone) ", o.IndexOf("zenny = 50"))));
		Assert.StartsWith("Pickup(Clone) inactive", o.Substring(o.LastIndexOf("Pickup(Clone) ")));
	}

	[Fact]
	public void ADropLeftAloneFlickersAfterSixSecondsAndIsGoneAtSeven() {
		// Amistal dies 96 frames after the first swing and drops; its first drop is shown every 3 frames from 5.7 s on.
		string shows = string.Concat(Enumerable.Repeat("frames 3\nshow Pool - Pickup/Pickup(Clone)/zenny0\n", 30));
		string o = Game.Play(BehindAmistal + "press Attack\nframes 20\npress Attack\nframes 418\n" + shows);
		// Each zenny0 or MeshRenderer line becomes on for a bare MeshRenderer line, off for one
		// with a suffix such as disabled, or gone for zenny0 inactive.
		string[] states = o.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith("zenny0 ") || l.StartsWith("  MeshRenderer"))
			.Select(l => l.StartsWith("zenny0 inactive") ? "gone" : l == "  MeshRenderer" ? "on" : l.StartsWith("  MeshRenderer") ? "off" : null).Where(x => x != null).ToArray();
		string run = string.Join(" ", states);
		// Renderer lines after gone are folded into it, so the run must be at least four ons, then
		// a flicker with at least one off, then only gone.
		Assert.Matches("^on on on on (on )*(on |off )*off (on |off )*gone( gone)*$", run.Replace("gone on", "gone").Replace("gone off", "gone"));
		int flickerFrom = System.Array.IndexOf(states, "off"), goneFrom = System.Array.IndexOf(states, "gone");
		// Shows are 3 frames apart, so 18 to 22 shows from the first off to gone is 54 to 66
		// frames, the gap between the six- and seven-second marks in the name.
		Assert.InRange(goneFrom - flickerFrom, 18, 22);
	}

	[Fact]
	public void AHitOnTheGroundStunsAndPushesAwayAndTheBarShowsTheEnergy() {
		// 58 frames after reaching the spot, the fireball has hit and the state is Hurt; 60 frames
		// later it is Idle again.
		string o = Game.Play(InFrontOfOrudakoitan + "frames 58\nshow Player\nshow Canvas/EnergyBar/Energy\nframes 60\nshow Player\n");
		Assert.Contains("♪ Player hurt", o);
		Assert.Equal("Hurt", Game.Field(o, "currentState", 0));
		Assert.Equal("Idle", Game.Field(o, "currentState", 1));
		// The fireball came from Orudakoitan (+z): the player was pushed toward -z.
		Assert.True(Game.Position(o, "Player", 1)[2] < 28.47f - 2);
		// The energy bar's height follows the energy: 120 after the 30-point hit.
		Assert.Equal("(0.00, 120.00)", Game.Field(o, "sizeDelta"));
	}

	[Fact]
	public void AHitInTheAirKnocksDownThrowingUpThenFlashesInvincibleAfterLanding() {
		// Jumps at frame 52 so the fireball hits in the air, shows the model every 3 frames
		// through the fall and landing, then waits 150 frames for invincibility to end.
		string o = Game.Play(InFrontOfOrudakoitan + "frames 52\npress Jump\nframes 6\nshow Player\n" + string.Concat(Enumerable.Repeat("frames 3\nshow Player/Model\n", 30)) + "frames 150\nshow Player\n");
		Assert.Contains("♪ Player knocked down", o);
		Assert.Equal("True", Game.Field(o, "invincible", 0));
		string after = o.Substring(o.IndexOf("♪ Player hit the ground"));
		// Only the text after the landing sound is searched, so the flicker must come after
		// landing.
		Assert.Contains("  MeshRenderer (disabled)", after);
		Assert.Equal("False", Game.Field(o, "invincible"));
		Assert.Equal("Idle", Game.Field(o, "currentState"));
	}

	[Fact]
	public void AnEnergyDropAtFullEnergyKeepsTheBarAtItsMaximum() {
		// Orudakoitan's energy drop comes to rest at (39.8, 0, 17.57); the player is at (32.14, 0, 53.14).
		string o = Game.Play(BehindOrudakoitan + "press Attack\nframes 280\naxis Vertical -1\nframes 76\naxis Vertical 0\naxis Horizontal 1\nframes 16\naxis Horizontal 0\nframes 5\n"
			+ "show Canvas/EnergyBar\nshow Canvas/EnergyBar/Energy\n");
		Assert.Contains("♪ EnergyBar energy pickup", o);
		// Energy stays at the maximum of 150, and the bar's height stays at 150 with it.
		Assert.Equal("150", Game.Field(o, "energy"));
		Assert.Equal("(0.00, 150.00)", Game.Field(o, "sizeDelta", 1));
	}

	[Fact]
	public void AtNoEnergyTheScreenFadesAndTheGameOverSceneLoadsWithItsMusic() {
		// Holds Vertical 1 for 1500 frames, long enough to take hit after hit until the energy
		// runs out.
		string o = Game.Play("axis Horizontal 1\nframes 64\naxis Horizontal 0\npress Etc\naxis Vertical 1\nframes 1500\n");
		string end = o.Substring(o.LastIndexOf("♪ Player knocked down"));
		Assert.Contains("♪ Player hit the ground", end);
		// Carriage returns are removed so that the scene line and the music line must be adjacent,
		// whatever line endings the output uses.
		Assert.Contains("scene sceneGameOver\n♪ Music gameover", end.Replace("\r", ""));
	}
}
