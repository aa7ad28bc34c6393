using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One fresh start of the game: the engine stand-in, the plug-ins, the game and the start program
// are loaded anew, so no static of an earlier test is left, and each session has its own
// PlayerPrefs file. Lines are fed to the start program as a player types them.
sealed class Session : IDisposable {
	static readonly string[] Names = { "UnityEngine", "Plugins", "Game", "Play" };

	sealed class Fresh : AssemblyLoadContext {
		public Fresh() : base(true) {}
		protected override Assembly Load(AssemblyName name) {
			return Names.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
		}
	}

	readonly Fresh context = new Fresh();
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;
	public readonly string Prefs;
	readonly bool ownPrefs;

	public Session(string platform = null, string prefs = null) {
		ownPrefs = prefs == null;
		Prefs = prefs ?? Path.GetTempFileName();
		Console.SetOut(output);
		Call("Program", "Start", (object)(platform == null ? new[] { "--prefs", Prefs } : new[] { "--prefs", Prefs, "--platform", platform }));
	}

	Type Find(string type) {
		return Names.Select(n => context.LoadFromAssemblyName(new AssemblyName(n)).GetType(type)).First(t => t != null);
	}

	// Runs the typed lines and returns what the game printed meanwhile.
	public string Do(params string[] lines) {
		foreach (string line in lines) Call("Program", "Command", line);
		string text = output.ToString();
		output.GetStringBuilder().Clear();
		return text;
	}

	public string Show() {
		return Do("show");
	}

	public object Call(string type, string method, params object[] args) {
		return Find(type).GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
	}

	public object Get(string type, string member) {
		Type t = Find(type);
		FieldInfo f = t.GetField(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
		return f != null ? f.GetValue(null) : t.GetProperty(member).GetValue(null);
	}

	public void Dispose() {
		Console.SetOut(console);
		context.Unload();
		if (ownPrefs) File.Delete(Prefs);
	}
}
