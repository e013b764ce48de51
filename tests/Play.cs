using System;
using System.IO;
using System.Reflection;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// A scene started afresh in the example host, with what it prints kept for the test.
/// </summary>
public class Play {
	public Host Host;
	private StringWriter Output = new StringWriter ();

	public Play (string scene) {
		foreach (FieldInfo field in typeof (CommonVars).GetFields ()) {
			Array.Clear ((Array) field.GetValue (null));
		}
		Console.SetOut (Output);
		Host = new Host (scene);
	}

	/// <summary>
	/// Runs host commands separated by ';' and returns what they printed.
	/// </summary>
	public string Run (params string[] commands) {
		int start = Output.GetStringBuilder ().Length;
		foreach (string line in string.Join (";", commands).Split (';')) {
			Host.Execute (line);
		}
		return Output.ToString ().Substring (start);
	}

	public GameObject this [string spec] {
		get { return Host.Find (spec); }
	}

	public bool Shown (string spec) {
		return this [spec].activeInHierarchy;
	}

	public Image Image (string spec) {
		return this [spec].GetComponent<Image> ();
	}

	public string Sprite (string spec) {
		Sprite sprite = Image (spec).sprite;
		return sprite != null ? sprite.name : null;
	}

	public Vector3 At (string spec) {
		return this [spec].transform.position;
	}
}
