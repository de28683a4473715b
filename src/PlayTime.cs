using System;
using UnityEngine;

/// <summary>
/// Returns number of seconds since game has been played. Use Pause for pausing.
/// </summary>
public static class PlayTime {
	
	//Call pause to begin.
	public static bool Pause { get; set; }

	/// <summary>
	/// playTime is the unpaused seconds this session. playTimeSub is the real time excluded from
	/// it.
	/// </summary>
	static double playTime; //Saved playtime always 
	static double playTimeSub; //Used when pausing time
	/// <summary>
	/// Time loaded from a save, added on top of playTime.
	/// </summary>
	static double saveTime; //Just the saved time
	
	//**************************
	//Accessors
	//**************************
	
	public static double Get {
		get {
			// Last computed session value. It neither updates nor includes saveTime.
			return playTime;
		}
	}

	public static double Saved {
		get {
			return saveTime;
		}
		set {
			saveTime = value;
		}
	}

	public static double Hours {
		get {
			// Whole hours, days included (TimeSpan.Hours alone is 0-23).
			return Math.Floor(TimeSpan.FromSeconds(Calculate(false)).TotalHours);
		}
	}
	
	public static double Minutes {
		get {
			return TimeSpan.FromSeconds(Calculate(false)).Minutes;
		}
	}
	
	public static double Seconds {
		get {
			return TimeSpan.FromSeconds(Calculate(false)).Seconds;
		}
	}

	public static double Milliseconds {
		get {
			return TimeSpan.FromSeconds(Calculate(false)).Milliseconds;
		}
	}

	//**************************
	//Methods
	//**************************
	
	//Example:
	//Not Paused, Time = 10
	//Game is Paused, so Time will always be 10, no matter the real duration
	//Game is unpaused, t was 10 (saved) but is now 40 - so Time is 40
	
	public static double Calculate(bool paused = false) {

		// Pause excludes time only up to the last Calculate call made while paused, so it must
		// keep running during a pause.
		if (Pause || paused) {
			
			//This will increase the playTimeSub every frame for the game duration, playTime will remain the same.
			//(When unpause, playTime will become "40" and playTimeSub 40 seconds)
			playTimeSub = Time.realtimeSinceStartup - playTime; //Subtract 10, get 30
			
		} else {
			
			//When game isn't paused or paused just previously, keep real time so when it's paused later we count seconds
			//eg, 40 now minus 10 is 30 not 40, meaning when game is paused it'll remain "30"
			playTime = Time.realtimeSinceStartup - playTimeSub; //40 real, minus 10 pause time is 30 play time
			
		}

		// With 100 s real time, 20 s excluded and 300 s saved, this returns 80 + 300 = 380.
		return playTime + saveTime;
			
	}

	/// <summary>
	/// Resets added playtime (playTime). Turning this on while saving ignores previous saved playtimes.
	/// </summary>
	public static void Reset() {

		// Folding playTime into playTimeSub makes the next unpaused Calculate count from 0.
		playTimeSub += playTime;

		playTime = 0;
		
	}

	/// <summary>
	/// Get formatted timestamp (string).
	/// </summary> 
	public static string Format(bool mseconds = false, bool seconds = true, string flashSeparator = ":") {

		//Push current playtime values into an easy-to-access timestamp
		TimeSpan span = TimeSpan.FromSeconds(Calculate());

		//Play Time flashing/flickering at 1 sec intervals
		string flashTime = (span.Seconds % 2 == 0) ? flashSeparator : ":";

		string s = (seconds) ? flashTime + "{2:00}" : string.Empty;
		string me = (mseconds) ? flashTime + "{3:000}" : string.Empty;

		// 3725.5 s formats as "01:02:05", or "01:02:05:500" with mseconds.
		return string.Format("{0:00}" + flashTime + "{1:00}" + s + me, (int)span.TotalHours, span.Minutes, span.Seconds, span.Milliseconds);
		
	}
	
}
