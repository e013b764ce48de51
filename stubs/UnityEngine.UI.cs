// Stand-in for Unity's UI: an Image that draws nothing, and a Button whose onClick the host presses.
using UnityEngine.Events;

namespace UnityEngine.UI {
	public class Image : Behaviour {
		public Sprite sprite;
		public Color color = Color.white;
		public float fillAmount = 1f;
		/// <summary>
		/// Whether the image takes pointer input, clicks and drags alike.
		/// </summary>
		public bool raycastTarget = true;

		/// <summary>
		/// Images have no size here, so there is nothing to fit to the sprite.
		/// </summary>
		public void SetNativeSize () {
		}
	}

	public class Button : Behaviour {
		public UnityEvent onClick = new UnityEvent ();
	}
}
