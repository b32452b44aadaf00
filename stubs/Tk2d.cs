// Stand-in for the 2D Toolkit plug-in (tk2d): a sprite's scale, colour and bounds (set by the host), and the camera.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public Vector3 scale = Vector3.one;
	public Color color = Color.white;
	public Bounds bounds;
	public Bounds GetBounds () { return bounds; }
}

public class tk2dCamera : MonoBehaviour { }
