// Stand-in for the screenshot plug-in that saves the screen to the device's photo album. With no
// renderer, a capture prints one line listing the objects shown at that moment, with their sprites.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CaptureAndSave : MonoBehaviour {
	public void CaptureAndSaveToAlbum () {
		var shown = GameObject.all.Where (o => o.activeInHierarchy).Select (o => {
			Image img = o.GetComponent<Image> ();
			return img != null && img.sprite != null ? o.name + "(" + img.sprite.name + ")" : o.name;
		});
		Console.WriteLine ("[capture] " + string.Join (" ", shown));
	}
}
