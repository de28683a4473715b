/*
 * Runs the program from its title scene through Game.Run, without the InDemo prefix. The tests
 * cover the startup managers, the title menu, screen hotkeys with saved prefs, letterboxing and
 * music looping. FadedIn waits the 60 frames after which the title fade-in has ended.
 */
using System.Linq;
using Xunit;

public class StartTests
{
	const string FadedIn = "frames 60\n";

	[Fact]
	public void ManagersComeUpOnceTitleFadesInWithMusicFpsAndWindow() {
		string o = Game.Run("frames 1\nshow\n" + FadedIn + "show\nshow FPS\nshow CameraRez\npress Start\nframes 150\nshow\n");
		string[] fades = Game.Lines(o, "fade");
		// One frame in, the fade is opaque black; after the 60 frames it reads none.
		Assert.EndsWith("RGBA(0.000, 0.000, 0.000, 1.000)", fades[0]);
		Assert.Equal("fade none", fades[1]);
		Assert.Contains("♪ Music title", o);
		Assert.Equal("\"60.00\"", Game.Field(o, "text"));
		Assert.Contains("targetFrameRate 60", Game.Lines(o, "screen")[0]);
		Assert.Equal("2", Game.Field(o, "SizeIndex"));
		Assert.StartsWith("screen 1280x720 window", Game.Lines(o, "screen")[1]);
		string demo = o.Substring(o.IndexOf("scene demoMain time"));
		foreach (string manager in new[] { "GameManager", "Fader", "SceneHandler", "Music", "CameraRez", "FPS" }) {
			// Each manager appears exactly once after demoMain is entered, so the scene change
			// duplicates none of them.
			Assert.Single(demo.Split('\n'), l => l.StartsWith(manager + " ("));
		}
	}

	[Fact]
	public void TitleMenuWaitsForFadeThenShowsControlsAndStarts() {
		string o = Game.Run("frames 20\npress Start\nframes 2\n" + FadedIn
			+ "press Jump\nframes 30\nshow Canvas/Controls\npress Jump\nframes 30\nshow Canvas/Controls\n"
			+ "press Start\nframes 60\nshow\nframes 40\nshow Player\nframes 60\nshow Player\n");
		// Start at frame 20 comes during the fade-in and is ignored, so the title start sound
		// follows the controls being shown and hidden.
		Assert.True(o.IndexOf("♪ Title title start") > o.IndexOf("♪ Title controls hide"), "Start during the fade-in is ignored");
		Assert.Contains("♪ Title controls show", o);
		Assert.Equal("RGBA(1.000, 1.000, 1.000, 1.000)", Game.Field(o, "color", 0));
		Assert.Equal("RGBA(0.000, 0.000, 0.000, 0.000)", Game.Field(o, "color", 1));
		// The start fade covers in 1.5 s: the scene handler's own 0.75 s fade, asked for during it, is dropped.
		Assert.StartsWith("scene title", Game.Lines(o, "scene").Last(l => l.Contains(" time ") && o.IndexOf(l) < o.IndexOf("scene demoMain\n")));
		Assert.Contains("scene demoMain\n♪ Music stage", o.Replace("\r", ""));
		Assert.Equal("True", Game.Field(o, "disabled", 0));
		Assert.Equal("False", Game.Field(o, "disabled", 1));
	}

	[Fact]
	public void HotkeysSetQualityAndWindowAndEscapeSavesThem() {
		string prefs = Game.NewPrefs();
		// Both runs share one prefs file: Escape quits and saves what F1 and F4 set, and the
		// second run reads it back at startup.
		string o = Game.Run(FadedIn + "press Alpha3\nframes 1\npress F1\nframes 2\nshow\npress F4\nframes 2\nshow\npress Escape\nframes 5\nshow\n", prefs);
		string[] screens = Game.Lines(o, "screen");
		Assert.Equal(2, screens.Length);
		Assert.StartsWith("screen 640x360 window quality Low", screens[0]);
		Assert.StartsWith("screen 1920x1200 full", screens[1]);
		Assert.EndsWith("quit", o.Trim());

		string again = Game.Run("frames 2\nshow\nshow CameraRez\n", prefs);
		Assert.StartsWith("screen 1920x1200 full", Game.Lines(again, "screen")[0]);
		Assert.Equal("0", Game.Field(again, "SizeIndex"));
	}

	[Fact]
	public void FullScreenLetterboxesCamerasFadeAndMouse() {
		string o = Game.Run(FadedIn + "show Main Camera\npress F4\nframes 2\nmouse 100 100\nshow Main Camera\npress Start\nframes 10\nshow\n");
		Assert.Equal("(x:0.00, y:0.00, width:1.00, height:1.00)", Game.Field(o, "rect", 0));
		// A 1920x1200 full screen fits a 1080-high picture with 60-pixel bars: y is 60/1200 = 0.05
		// and height is 1080/1200 = 0.90. The mouse at y 100 maps to 100 - 60 = 40.
		Assert.Equal("(x:0.00, y:0.05, width:1.00, height:0.90)", Game.Field(o, "rect", 1));
		Assert.StartsWith("fade (x:0.00, y:60.00, width:1920.00, height:1080.00)", Game.Lines(o, "fade").Last());
		Assert.EndsWith("mouse (100.00, 40.00)", Game.Lines(o, "screen").Last());
	}

	[Fact]
	public void MusicLoopsBackToItsLoopPointAndFadesOut() {
		// The title clip is 20 s with its loop point at 5 s: at 21.67 s it plays at 6.67 s.
		string o = Game.Run("frames 1300\nshow Music\nclick Music FadeOutMusic 1\nframes 30\nshow Music\nframes 40\nshow Music\n");
		// 1300 frames at 60 a second is 21.67 s; at 44100 samples a second, the range covers 6.6
		// to 6.7 s.
		Assert.InRange(Game.Number(o, "timeSamples", 0), 6.6f * 44100, 6.7f * 44100);
		// Half a second into a one-second fade-out the volume is about 0.5. 40 frames later the
		// clip is cleared, playback has stopped and the volume is reset to 1.
		Assert.InRange(Game.Number(o, "volume", 1), 0.45f, 0.55f);
		Assert.Equal("null", Game.Field(o, "clip", 2));
		Assert.Equal("False", Game.Field(o, "isPlaying", 2));
		Assert.Equal("1", Game.Field(o, "volume", 2));
	}
}
