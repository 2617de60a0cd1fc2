/*
 * At start, builds a chain of segments bodies joined by hinge joints. All but the last segment are
 * clones of body, and the last is body itself. The first segment is pinned to startPoint and the
 * last to endPoint. Each later joint connects to the previous segment at anchor, and its own
 * anchor sits at the mirrored point.
 */
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace Assets.Code.Utils {
public class BridgeGenerator : MonoBehaviour {
	public int segments;
	public Vector2 anchor = new Vector2(1f, 0);
	public Transform startPoint;
	public Transform endPoint;
	public Rigidbody2D body;

	void Start() {
		if (body == null) {
			if (Log.isInfo) Log.info("Body not assigned to bridge: " + name);
		}
		else {
			Rigidbody2D prevRb = null;
			var fixAnchor = new Vector2(-anchor.x, -anchor.y);
			for (var i = 1; i <= segments; i++) {
				// Instantiate the object
				var curRb = i == segments ? body :
					Instantiate(body);

				// Create an anchor if it's the first segment
				if (i == 1) {
					var hingeJoint = curRb.gameObject.AddComponent<HingeJoint2D>();
					hingeJoint.autoConfigureConnectedAnchor = false;
					hingeJoint.anchor = fixAnchor;
					// With no connected body, the connected anchor is a world position, so this
					// end is fixed where startPoint is at start.
					hingeJoint.connectedAnchor = startPoint.position;
				}
				else {
					var hingeJoint = curRb.gameObject.AddComponent<HingeJoint2D>();
					hingeJoint.autoConfigureConnectedAnchor = false;
					hingeJoint.connectedBody = prevRb;
					hingeJoint.anchor = fixAnchor;
					hingeJoint.connectedAnchor = anchor;
				}

				// Make an anchore if it's the last segment
				if (i == segments) {
					var hingeJoint = curRb.gameObject.AddComponent<HingeJoint2D>();
					hingeJoint.autoConfigureConnectedAnchor = false;
					hingeJoint.anchor = anchor;
					hingeJoint.connectedAnchor = endPoint.position;
				}

				// Put segment as a child to the correct parent to reflect hierarchy
				curRb.transform.SetParent(body.transform.parent, false);
				prevRb = curRb;
			}
		}
	}
}
}
