// Runs a test's body on a fresh copy of the game's assemblies: the game keeps its state in statics,
// so each test starts a new game, as a new run of the program would.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

public static class Fresh
{
	private class Context : AssemblyLoadContext
	{
		private static readonly string[] own = { "UnityEngine", "Assembly-CSharp", "example", "tests" };

		protected override Assembly Load(AssemblyName name)
		{
			return Array.IndexOf(own, name.Name) < 0 ? null : LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
		}
	}

	/// <summary>Runs the body, which must capture nothing, with its own PlayerPrefs file; returns the file.</summary>
	public static string Run(Action<string> body, string prefs = null)
	{
		prefs ??= Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
		MethodInfo method = body.Method;
		Assembly copy = new Context().LoadFromAssemblyPath(typeof(Fresh).Assembly.Location);
		Type type = copy.GetType(method.DeclaringType.FullName);
		object target = method.IsStatic ? null : Activator.CreateInstance(type, true);
		try
		{
			type.GetMethod(method.Name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, new object[] { prefs });
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		return prefs;
	}
}
