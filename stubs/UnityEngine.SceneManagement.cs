// Stand-in for Unity's scene loading: the host registers a builder for each scene name, in place
// of Unity's scene files.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		private static Dictionary<string, Action> builders = new Dictionary<string, Action> ();

		public static void Register (string sceneName, Action build) {
			builders [sceneName] = build;
		}

		/// <summary>
		/// Destroys every root object not kept by DontDestroyOnLoad, then builds the named scene.
		/// </summary>
		public static void LoadScene (string sceneName) {
			if (!builders.ContainsKey (sceneName)) {
				throw new ArgumentException ("no scene " + sceneName);
			}
			foreach (GameObject obj in GameObject.all.ToArray ()) {
				if (!obj.destroyed && obj.transform.parent == null && !obj.kept) {
					obj.DestroyTree ();
				}
			}
			Console.WriteLine ("[scene] " + sceneName);
			builders [sceneName] ();
		}
	}
}
