// Stand-in for NGUI's UICamera: the current touch (set by the host) and the hit test of UI colliders.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
	}

	public static MouseOrTouch currentTouch;

	// True when the screen point lies on the BoxCollider of an active, enabled UI element. UI world
	// positions are pixels with (0,0) at the centre of the screen.
	public static bool Raycast(Vector3 screenPos)
	{
		float x = screenPos.x - Screen.width * 0.5f;
		float y = screenPos.y - Screen.height * 0.5f;
		foreach (GameObject go in Host.LiveObjects())
		{
			if (go == null || !go.activeInHierarchy)
			{
				continue;
			}
			BoxCollider box = go.GetComponent<BoxCollider>();
			if (box == null || !box.enabled)
			{
				continue;
			}
			UIWidget w = go.GetComponent<UIWidget>();
			UIButton b = go.GetComponent<UIButton>();
			if ((w == null || !w.enabled) && (b == null || !b.enabled))
			{
				continue;
			}
			Vector3 scale = go.transform.lossyScale;
			float sx = scale.x, sy = scale.y;
			Vector3 p = go.transform.position;
			float cx = p.x + box.center.x * sx;
			float cy = p.y + box.center.y * sy;
			if (Mathf.Abs(x - cx) <= Mathf.Abs(box.size.x * sx) * 0.5f && Mathf.Abs(y - cy) <= Mathf.Abs(box.size.y * sy) * 0.5f)
			{
				return true;
			}
		}
		return false;
	}
}
