using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.RegularExpressions;

/// <summary>
/// Runs the program as its start does (Host.Run on the example's scenes) on commands, each game in
/// a fresh load context so that the engine's and the scripts' statics begin anew.
/// </summary>
public static class Game
{
	class Context : AssemblyLoadContext
	{
		public Context() : base(true) { }
		protected override Assembly Load(AssemblyName name) {
			string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
			return name.Name is "UnityEngine" or "Assembly-CSharp" or "Example" ? LoadFromAssemblyPath(path) : null;
		}
	}

	/// <summary>From the title to demoMain, with input back on.</summary>
	public const string InDemo = "frames 60\npress Start\nframes 150\n";

	/// <summary>Runs the commands in demoMain, once its fade-in has ended.</summary>
	public static string Play(string commands) { return Run(InDemo + commands); }

	/// <summary>How many lines of the output are exactly line.</summary>
	public static int Count(string output, string line) { return output.Split('\n').Count(l => l.TrimEnd('\r') == line); }

	public static string NewPrefs() { return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt"); }

	public static string Run(string commands, string prefs = null) {
		Context context = new Context();
		StringWriter output = new StringWriter();
		Assembly host = context.LoadFromAssemblyName(new AssemblyName("Example"));
		host.GetType("Host").GetMethod("Run").Invoke(null, new object[] { new StringReader(commands), output, prefs ?? NewPrefs() });
		context.Unload();
		return output.ToString();
	}

	/// <summary>The value a `show PATH` printed for a field or property, the n-th such line (-1: the last).</summary>
	public static string Field(string output, string name, int n = -1) {
		string[] values = Regex.Matches(output, "^    " + Regex.Escape(name) + " = (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value.TrimEnd('\r')).ToArray();
		if (values.Length == 0) { throw new Exception("no " + name + " in:\n" + output); }
		return values[n < 0 ? values.Length + n : n];
	}
	public static float Number(string output, string name, int n = -1) {
		return float.Parse(Field(output, name, n), System.Globalization.CultureInfo.InvariantCulture);
	}
	/// <summary>The world position a `show PATH` printed for an object, the n-th time (-1: the last).</summary>
	public static float[] Position(string output, string name, int n = -1) {
		string[] found = Regex.Matches(output, "^" + Regex.Escape(name) + " (?:in)?active .* position \\(([^)]*)\\)", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
		if (found.Length == 0) { throw new Exception("no " + name + " in:\n" + output); }
		return found[n < 0 ? found.Length + n : n].Split(", ").Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
	}

	/// <summary>"(x, y, z)" as numbers.</summary>
	public static float[] Vector(string text) {
		return text.Trim('(', ')').Split(", ").Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
	}

	/// <summary>The lines of `show` that begin with word (e.g. "fade", "screen").</summary>
	public static string[] Lines(string output, string word) {
		return output.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith(word + " ")).ToArray();
	}
}
