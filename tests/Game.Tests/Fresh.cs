using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

/// <summary>
/// Runs a test's body in a fresh load of the game, as a new start of the app would: the scripts'
/// static state, the saved settings and the stand-ins all begin anew. Exceptions that the scripts
/// threw during the body fail the test, as the engine's console would show them.
/// </summary>
public static class Fresh
{
	static readonly string[] own = { "Game", "Stubs", "Example", "Game.Tests" };
	static bool inside;

	/// <summary>True once the body has run in a fresh load; false inside it, where the body goes on.
	/// A theory passes its arguments on.</summary>
	public static bool Run(object test, object[] args = null, [CallerMemberName] string method = null)
	{
		if (inside) return false;
		Context context = new Context();
		try
		{
			Assembly tests = context.LoadFromAssemblyName(typeof(Fresh).Assembly.GetName());
			tests.GetType("Fresh").GetField("inside", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
			Type type = tests.GetType(test.GetType().FullName);
			try
			{
				type.GetMethod(method).Invoke(Activator.CreateInstance(type), args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			object errors = context.LoadFromAssemblyName(new AssemblyName("Stubs")).GetType("UnityEngine.EngineHost").GetField("errors").GetValue(null);
			Xunit.Assert.Empty((System.Collections.Generic.List<string>)errors);
		}
		finally
		{
			context.Unload();
		}
		return true;
	}

	class Context : AssemblyLoadContext
	{
		public Context() : base(true) { }

		protected override Assembly Load(AssemblyName name)
		{
			if (Array.IndexOf(own, name.Name) < 0) return null;
			return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
		}
	}
}
