using UnityEngine;

// An on-screen GUI area; its area is in screen pixels.
public class GuiRoot : MonoBehaviour {

	public Rect area;
}
