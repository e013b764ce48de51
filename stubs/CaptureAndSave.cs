// Stand-in for the screenshot plug-in that saves the screen to the device's photo album. With no
// renderer, a capture prints one line listing the objects shown at that moment, with their sprites;
// one drawn at scale 0, or inside one that is, shows nothing and is left out.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CaptureAndSave : MonoBehaviour {
	public void CaptureAndSaveToAlbum () {
		var shown = GameObject.all.Where (o => o.activeInHierarchy && !Shrunk (o.transform)).Select (o => {
			Image img = o.GetComponent<Image> ();
			return img != null && img.sprite != null ? o.name + "(" + img.sprite.name + ")" : o.name;
		});
		Console.WriteLine ("[capture] " + string.Join (" ", shown));
	}

	static bool Shrunk (Transform t) {
		return t != null && (t.localScale.x == 0f || t.localScale.y == 0f || Shrunk (t.parent));
	}
}
