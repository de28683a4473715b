/*
 * Drives demoMain through Game.Play with scripted commands and checks the text Host.Run prints:
 * sound lines that begin with ♪, and the object and field dumps that show writes, read back
 * through the Game helpers. Each test builds a single command string, so every show in it adds to
 * one output. The index passed to Field or Position counts matches across that whole output, in
 * order. The constants below are reusable command fragments, and the ones that move the player
 * depend on where the player stands when demoMain is entered.
 */
using System.Linq;
using Xunit;

public class InteractionTests
{

	/// <summary>
	/// Presses and releases Etc within two frames: a single tap rather than a held key.
	/// </summary>
	const string Etc = "press Etc\nframes 1\nrelease Etc\n";
	/// <summary>
	/// Walks right for 11 frames, then rests two frames with the stick centred, which leaves the
	/// player standing idle at the ruin door.
	/// </summary>
	const string AtRuinDoor = "axis Horizontal 1\nframes 11\naxis Horizontal 0\nframes 2\n";
	/// <summary>
	/// Walks left for 20 frames to reach door A, then rests two frames.
	/// </summary>
	const string AtDoorA = "axis Horizontal -1\nframes 20\naxis Horizontal 0\nframes 2\n";
	/// <summary>
	/// A two-frame pull on Vertical, which the quicktest test sends before Etc.
	/// </summary>
	const string FacingQuicktest = "axis Vertical -1\nframes 2\naxis Vertical 0\nframes 2\n";
	/// <summary>
	/// Opens the pause menu and waits 22 frames before the next command.
	/// </summary>
	const string Paused = "press Start\nframes 22\n";
	/// <summary>
	/// The villager's full line as show prints it, with quotes and colour tags; its visible text is
	/// 36 characters.
	/// </summary>
	const string VillagerLine = "\"Welcome to the <color=#0AFF83FF>ruins</color>. Mind the <color=#FF0000FF>fire</color>!\"";

	[Fact]
	public void EtcInteractsOnlyWhileIdleAndNotSwinging() {
		// Etc one frame after Attack comes mid-swing, so the door must not react.
		Assert.DoesNotContain("♪ DoorRuin", Game.Play(AtRuinDoor + "press Attack\nframes 1\n" + Etc + "frames 60\n"));
		// Etc pressed while Horizontal is still 1 comes while walking, so the door stays shut.
		Assert.DoesNotContain("♪ DoorRuin", Game.Play("axis Horizontal 1\nframes 11\npress Etc\nframes 1\nrelease Etc\naxis Horizontal 0\nframes 60\n"));
		// From a standstill, the same tap starts the door within five frames.
		Assert.Contains("♪ DoorRuin open start", Game.Play(AtRuinDoor + Etc + "frames 5\n"));
	}

	[Fact]
	public void TheRuinDoorSlidesOpenWithItsSoundsAndShutsWhenThePlayerIsFarAway() {
		string o = Game.Play(AtRuinDoor + Etc + "frames 30\nshow DoorRuin/Door0\nframes 40\nshow DoorRuin/Door0\nshow DoorRuin/Door1\n"
			+ "axis Horizontal -1\nframes 30\naxis Horizontal 0\nframes 60\nshow DoorRuin/Door0\naxis Horizontal -1\nframes 10\naxis Horizontal 0\nframes 90\nshow DoorRuin/Door0\n");
		// Keeps only the door's sound lines, in order, so a missing, repeated or reordered sound
		// fails the assert.
		string[] sounds = o.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith("♪ DoorRuin")).ToArray();
		Assert.Equal(new[] { "♪ DoorRuin open start", "♪ DoorRuin open loop", "♪ DoorRuin open stop", "♪ DoorRuin shut start", "♪ DoorRuin shut loop", "♪ DoorRuin shut stop" }, sounds);
		// Door0 is shown four times: 30 frames after Etc, 70 frames after, then after each of the
		// two walks left. Door1 is shown once, once fully open.
		Assert.Equal(7.25f, Game.Position(o, "Door0", 0)[0], 1);
		Assert.Equal(6.5f, Game.Position(o, "Door0", 1)[0], 2);
		Assert.Equal(9.5f, Game.Position(o, "Door1", 0)[0], 2);
		// At 18.9 units it stays open; past 20 it shuts.
		Assert.Equal(6.5f, Game.Position(o, "Door0", 2)[0], 2);
		Assert.Equal(8f, Game.Position(o, "Door0", 3)[0], 2);
	}

	[Fact]
	public void DoorAFadesOutWithTheMusicAndPutsThePlayerInFrontOfDoorB() {
		// Music is shown mid-fade, then the player twice: 70 frames later and 60 frames after
		// that.
		string o = Game.Play(AtDoorA + Etc + "frames 60\nshow Music\nframes 70\nshow Player\nframes 60\nshow Player\n");
		Assert.InRange(Game.Number(o, "volume", 0), 0.1f, 0.5f);
		// Two stage cues: one when InDemo enters demoMain and one more after the door.
		Assert.Equal(2, Game.Count(o, "♪ Music stage"));
		Assert.Equal(new[] { 0f, 0f, -42f }, Game.Position(o, "Player", 0));
		Assert.Contains("rotation (0.00, 180.00, 0.00)", o.Split('\n').Last(l => l.StartsWith("Player active")));
		// The first disabled value is True and the second False, so input returns once the
		// transition has ended.
		Assert.Equal("True", Game.Field(o, "disabled", 0));
		Assert.Equal("False", Game.Field(o, "disabled", 1));
	}

	[Fact]
	public void TalkingSnapsTheCameraToTheLookPointTypesTheDialogueInColourAndEtcGivesTheCameraBack() {
		// The first Etc opens the talk. The second comes while the line is still typing, the third
		// after 90 frames once it is typed, and the fourth starts a new talk.
		string o = Game.Play(Etc + "frames 30\nshow Camera/Main Camera\nshow Player/Model\n" + Etc + "show Canvas/TextBox\nshow Canvas/TextBox/Text\nframes 90\nshow Canvas/TextBox/Text\n"
			+ Etc + "frames 60\nshow Camera\nshow Camera/Main Camera\nshow Player/Model\nshow Canvas/TextBox\nshow Canvas/TextBox/Text\n" + Etc + "frames 120\nshow Canvas/TextBox/Text\n");
		Assert.Equal(new[] { 0f, 4f, 2f }, Game.Position(o, "Main Camera", 0));
		Assert.Contains("rotation (33.69, 0.00, 0.00)", Game.Lines(o, "Main Camera")[0]);
		Assert.StartsWith("Model inactive", Game.Lines(o, "Model")[0]);
		// Etc while the line types leaves the talk open.
		Assert.Equal("1", Game.Field(o, "alpha", 0));
		// This reading follows the second Etc directly, so it holds only part of the raw line,
		// tags included.
		string half = Game.Field(o, "text", 0);
		Assert.True(half.Length > 5 && half.Length < 40, half);
		Assert.Equal(VillagerLine, Game.Field(o, "text", 1));
		// Etc once it is typed hides the box and snaps the camera back behind the shown player.
		Assert.Equal("0", Game.Field(o, "alpha", 1));
		Assert.Equal("\"\"", Game.Field(o, "text", 2));
		Assert.Equal("True", Game.Field(o, "canFreeRotate"));
		Assert.Equal(new[] { 0f, 7f, -13f }, Game.Position(o, "Main Camera", 1));
		Assert.Contains("rotation (5.00, 0.00, 0.00)", Game.Lines(o, "Main Camera").Last());
		Assert.StartsWith("Model active", Game.Lines(o, "Model").Last());
		// A new talk types the whole line again.
		Assert.Equal(VillagerLine, Game.Field(o, "text", 3));
		// 72 blips are two complete typings of the line's 36 visible characters.
		Assert.Equal(72, Game.Count(o, "♪ TextBox blip"));
	}

	[Fact]
	public void TFinishesTheLineAtOnce() {
		string o = Game.Play(Etc + "frames 20\npress T\nframes 2\nshow Canvas/TextBox/Text\n");
		Assert.Equal(VillagerLine, Game.Field(o, "text"));
		// Fewer than 36 blips means T ended the typing before every character had blipped.
		Assert.True(Game.Count(o, "♪ TextBox blip") < 36);
	}

	[Fact]
	public void QuicktestFadesTheScreenAndChimesEveryTwoSeconds() {
		// demoMain has run 1 s: the first chime comes at 2 s, the next at 4 s.
		string o = Game.Play(FacingQuicktest + "frames 100\n" + Etc + "frames 30\nshow\nframes 60\n");
		// The single fade line is split at RGBA; its fourth number, alpha, must lie between 0.6
		// and 0.75.
		Assert.InRange(Game.Vector(Game.Lines(o, "fade").Single().Split("RGBA")[1])[3], 0.6f, 0.75f);
		// Counts only the chimes printed before show's fade line: one by then, and two by the end,
		// 60 frames later.
		Assert.Equal(1, Game.Count(o.Substring(0, o.LastIndexOf("fade ")), "♪ QUICKTEST chime"));
		Assert.Equal(2, Game.Count(o, "♪ QUICKTEST chime"));
	}

	[Fact]
	public void PauseStopsTimeInputAndEffectsShowsStatusAndTabsAndCloses() {
		// After pausing, Alpha3 and an upward stick are sent while time is stopped. SetTab 2 and
		// the cursor handlers are called directly on the menu, and Start then resumes.
		string o = Game.Play("axis Vertical -1\nframes 2\naxis Vertical 0\nframes 2\n" + Paused + "show\nshow Canvas/PauseMenu\nshow Player\nshow GameManager\n"
			+ "show Canvas/PauseMenu/Energy\nshow Canvas/PauseMenu/EnergyBack\nshow Canvas/PauseMenu/Time\n"
			+ "press Alpha3\naxis Vertical 1\nframes 10\nshow\nshow Player\naxis Vertical 0\n"
			+ "click Canvas/PauseMenu SetTab 2\nclick Canvas/PauseMenu OnCursorEnter Some words\nframes 1\nshow Canvas/PauseMenu/Normal\nshow Canvas/PauseMenu/Options\nshow Canvas/PauseMenu/Info\n"
			+ "click Canvas/PauseMenu OnCursorExit\nframes 1\nshow Canvas/PauseMenu/Info\npress Start\nframes 30\nshow\nshow Player\nshow GameManager\n");
		// Keeps only scene lines that carry a time. The first two are printed while paused and
		// must match exactly, so time did not advance; the third comes after resuming.
		string[] scenes = Game.Lines(o, "scene").Where(l => l.Contains(" time ")).ToArray();
		Assert.EndsWith("timeScale 0", scenes[0]);
		Assert.Equal(scenes[0], scenes[1]);
		Assert.EndsWith("timeScale 1", scenes[2]);
		Assert.Equal("True", Game.Field(o, "disabledLocal", 1));
		Assert.Equal("False", Game.Field(o, "disabledLocal", 0));
		// The first mixer dump has sfxVol at -120 while paused; the second, after resuming, has it
		// at 0.
		Assert.Contains("\"sfxVol\": -120", Game.Field(o, "mixer", 0));
		Assert.Contains("\"sfxVol\": 0", Game.Field(o, "mixer", 1));
		// Hotkeys and the player's input wait while time stands still.
		Assert.Contains("quality High", Game.Lines(o, "screen")[1]);
		Assert.Equal(Game.Position(o, "Player", 0), Game.Position(o, "Player", 1));
		Assert.Equal("(150.00, 0.00)", Game.Field(o, "sizeDelta", 1));
		Assert.Equal("(150.00, 0.00)", Game.Field(o, "sizeDelta", 2));
		Assert.Equal("\"00:00:01\"", Game.Field(o, "text", 0));
		Assert.Contains("♪ PauseMenu menu move", o);
		Assert.StartsWith("Normal active", o.Split('\n').First(l => l.StartsWith("Normal ")));
		Assert.StartsWith("Options inactive", o.Split('\n').First(l => l.StartsWith("Options ")));
		// OnCursorEnter puts its words into the info text, and OnCursorExit empties it again.
		Assert.Equal("\"Some words\"", Game.Field(o, "text", 1));
		Assert.Equal("\"\"", Game.Field(o, "text", 2));
		Assert.Contains("♪ PauseMenu menu off", o);
		Assert.Equal("False", Game.Field(o, "disabledLocal"));
	}

	[Fact]
	public void OptionsFlipStepWrapAndSetTheMixerInDecibels() {
		const string menu = "click Canvas/PauseMenu ";
		// Each option is clicked through the menu's own methods: Resolution steps forward three
		// times, Quality goes forward then back, and the three sliders are set to 0.5, 0.25 and 0.
		string o = Game.Play(Paused + "show Canvas/PauseMenu/Options/VolBarSFX\n" + menu + "OptionCameraInversion\n" + menu + "OptionMouseCamera\n" + menu + "OptionScreen\n"
			+ menu + "OptionResolution 1\n" + menu + "OptionResolution 1\n" + menu + "OptionResolution 1\n" + menu + "OptionQuality 1\n" + menu + "OptionQuality -1\n"
			+ menu + "OptionSliderBGM 0.5\n" + menu + "OptionSliderSFX 0.25\n" + menu + "OptionSliderVOX 0\n"
			+ "frames 2\nshow\nshow Canvas/PauseMenu/Options/Camera\nshow Canvas/PauseMenu/Options/Mouse\nshow Canvas/PauseMenu/Options/Screen\n"
			+ "show Canvas/PauseMenu/Options/Resolution\nshow Canvas/PauseMenu/Options/Quality\nshow GameManager\n");
		Assert.Equal("1", Game.Field(o, "value"));
		// The five texts come from Camera, Mouse, Screen, Resolution and Quality, in the order
		// shown. Three Resolution steps wrap around to 640x360, and Quality lands back on High.
		Assert.Equal(new[] { "\"Off\"", "\"Off\"", "\"On\"", "\"640x360\"", "\"High\"" }, Enumerable.Range(0, 5).Select(i => Game.Field(o, "text", i)));
		Assert.StartsWith("screen 1920x1200 full quality High", Game.Lines(o, "screen").Last());
		string mixer = Game.Field(o, "mixer");
		// The asserted levels equal 40 times log10 of the slider value: 0.5 gives -12.0412, and
		// the SFX slider's 0.25 gives -24.0824 in pauseVol. A slider at 0 reads -120.
		Assert.Contains("\"bgmVol\": -12.0412", mixer);
		Assert.Contains("\"pauseVol\": -24.0824", mixer);
		Assert.Contains("\"voxVol\": -120", mixer);
		Assert.Equal(new[] { "0.5", "0.25", "0" }, new[] { "volBgm", "volSfx", "volVox" }.Select(n => Game.Field(o, n)));
		// The first three PauseMenu sounds are off, off and on, the same states that the three
		// toggles' texts show.
		Assert.Equal(new[] { "♪ PauseMenu menu off", "♪ PauseMenu menu off", "♪ PauseMenu menu on" },
			o.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith("♪ PauseMenu")).Take(3));
	}
}
