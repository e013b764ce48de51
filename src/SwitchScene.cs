/*
 * Loads the named scene through SceneManager, which throws on unregistered names.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SwitchScene : MonoBehaviour {
	public void LoadLevel (string name) {
		SceneManager.LoadScene (name);
	}
}
