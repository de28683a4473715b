using UnityEngine;
using System.Collections;

/// <summary>
/// Full-screen fade: cover, optional wait, then clear. It fires FadeStart, FadeMid once covered,
/// and FadeEnd once clear.
/// </summary>
public class Fader : MonoBehaviour {
	
	//*************************
	//Events
	//*************************
	public delegate void FadeHandler();
	public static event FadeHandler FadeStart;
	public static event FadeHandler FadeMid;
	public static event FadeHandler FadeEnd;
	
	
	//*************************
	//Properties
	//*************************
	
	//Default speed to move fade
	private const float DefaultSpeed = 0.75f;
	
	//Dimming colour
	public Texture2D fadeTexture;
	
	//private base color for the screen fader
	private static Color color;
	private static Color defaultColor = Color.black;
	
	//No other fades should happen during this event
	public static bool IsFading { get; private set; }
	
	//*************************
	//Accessors
	//*************************
	
	//Simple singleton reference (since there should never be more than 1 FadeController)
	public static Fader Instance { get; private set; }
	
	//Accessors for things
	public static Color Color {
		get {
			return color;
		}
		set {
			// Keeps the current alpha, so changing the colour mid-fade does not jump the opacity.
			color = new Color (value.r, value.g, value.b, color.a);
		}
	}
	
	void Awake () {

		if (Instance != null && Instance != this) {
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);

		//Defaults
		color = defaultColor;
		
		//When the game begins, make the screen dark and fade in
		Fade (0, DefaultSpeed, 0.1f);
		
	}

	//Overload with all 3
	public static void Fade(float spOut = DefaultSpeed, float spIn = DefaultSpeed, float waitMid = 0, float waitDouble = 0, Color doubleFade = default(Color), bool fireEvents = true) {

		//Start a fade
		Instance.StartCoroutine(CoFade(spOut, spIn, waitMid, waitDouble, doubleFade, fireEvents));

	}

	static IEnumerator CoFade (float spOut, float spIn, float waitMid, float waitDouble, Color doubleFade, bool fireEvents) {
		
		//No fading if in the middle of a fade
		if (IsFading) {
            // A call made during another fade is dropped, not queued, and fires no events.
            yield break;
		}
		
		//Prevent other fades from occuring until this one is done
		IsFading = true;
		
		//Tell everyone fades are starting
		if (FadeStart != null) {
			if (fireEvents) {
				FadeStart();
			}
		}
		
		//Up out in, etc
		int dir = 1;
		int fadeNum = 2; //start up > stop > down > stop
		// Indexed by fadeNum-1: the first pass (fadeNum 2) uses spOut, the second uses spIn.
		float[] sp = new float[] {spIn, spOut}; //reverse the speed order too, up > middle > down > middle
		
		//Store so it doesnt change
		Color defCol = Color;
		defCol.a = 1;
		
		//Doing a double fade? 
		if (doubleFade != default(Color)) {
			Color = doubleFade; //black screen by default to hide camera skips
		}
		
		//For longer frames, delay so they aren't too jarring and can still be seen
		if (Time.unscaledDeltaTime > Time.maximumDeltaTime || Time.unscaledDeltaTime < 0.0001f) {
			yield return null;
		}
		
		while (fadeNum > 0) {
			
			//Make fading instantaneous
			if (sp[fadeNum-1] == 0) {
				// Speed 0 jumps straight to the end value. The loop below then does not run, so it
				// never divides by 0.
				color.a = (dir == 1) ? 1 : 0;
			}
			
			//Must use unscaled time if we do this while paused
			while ((dir == -1 && color.a > 0) || (dir == 1 && color.a < 1)) {
				// Speed is the seconds taken for a full change. At 0.75 and 60 fps, alpha moves
				// about 0.022 per frame. Unscaled time keeps this moving at timeScale 0.
				color.a += dir * (Mathf.Clamp(Time.unscaledDeltaTime, 0.00009f, Time.maximumDeltaTime) / sp[fadeNum - 1]);
				color.a = Mathf.Clamp01(color.a);
				
				yield return null;
			}
			
			//Double fade out to do something, or fade in.
			if (doubleFade != default(Color)) {
				yield return new WaitForSeconds(waitDouble);
				
				//No more time clipping, speed should be 'constant'
				float lrp = 0;
				// Runs only on the covering pass. It blends from doubleFade to the original colour
				// at full alpha while the screen stays covered.
				while (dir == 1 && lrp < 1) {
					lrp += dir * (Mathf.Clamp(Time.unscaledDeltaTime, 0.00009f, Time.maximumDeltaTime) / sp[fadeNum - 1]);
					lrp = Mathf.Clamp01(lrp);

					color = Color.Lerp(doubleFade, defCol, lrp);
					yield return null;
				}
			}
			
			//Way to wait for a moment between fades or something
			//Must use seconds if we do this while paused
			yield return new WaitForSeconds(waitMid);
			
			//Half-way event
			if (FadeMid != null && fireEvents && dir == 1) {
				FadeMid();
			}
			
			dir = -dir;
			fadeNum--;
			
		}
		
		//The screen is now clear, fire the event
		if (FadeEnd != null && fireEvents) {
			FadeEnd();
		}
		
		//Done fading
		IsFading = false;
		
		//Set the blank color back to default in case it was double faded
		Color = defaultColor;
		
	}
	
	//Draw a texture over the entire screen
	void OnGUI () {
		
		if (IsFading) {
			
			GUI.depth = -1000;
			GUI.color = Color;
			
			// Covers only the letterboxed game area, not the bars.
			GUI.DrawTexture(CameraRez.ScreenRect, fadeTexture);
		}
		
	}
	
}
