using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh engine run for one test: its own empty persistent folder, the game's and the SDKs' static state as at launch,
// and the example's scenes and commands.
public class Run : IDisposable
{
	static readonly List<KeyValuePair<FieldInfo, object>> launchState = new List<KeyValuePair<FieldInfo, object>>();
	public readonly string Dir = Path.Combine(Path.GetTempPath(), "bookstore-test-" + Guid.NewGuid().ToString("N"));

	static Run()
	{
		foreach (Type type in typeof(DataManager).Assembly.GetTypes().Concat(typeof(PlayBento.Ad).Assembly.GetTypes()))
		{
			if (type.Namespace == "UnityEngine") continue;
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsInitOnly && !f.IsLiteral && !type.ContainsGenericParameters) launchState.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
		}
	}

	public Run()
	{
		foreach (KeyValuePair<FieldInfo, object> s in launchState)
			s.Key.SetValue(null, s.Value is ICollection && !(s.Value is Array) ? Activator.CreateInstance(s.Value.GetType()) : s.Value);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Dir);
		Commands.Start();
	}

	public void Do(params string[] commands)
	{
		foreach (string c in commands) Commands.Run(c);
	}

	public object Get(string path) { return Commands.Eval(path); }
	public T Find<T>() where T : Component { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }
	public string Show(string path) { return Commands.Show(Commands.Eval(path)); }
	public string File(string name) { return System.IO.File.ReadAllText(Path.Combine(Dir, name)); }
	public bool Printed(string part) { return EngineHost.Lines.Any(l => l.Contains(part)); }

	// Script errors are printed and the run goes on, as in the engine; a job's test fails on any.
	public void NoErrors()
	{
		Assert.DoesNotContain(EngineHost.Lines, l => l.Contains("Exception:") || l.Contains("has no receiver"));
	}

	public void Dispose()
	{
		if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
	}
}
