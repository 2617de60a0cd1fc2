/*
 * Caches Camera.main and looks it up again whenever the cache is null or destroyed; the position
 * falls back to the origin.
 */
using UnityEngine;

namespace Assets.Code.Utils {
public static class CameraFinder {
	private static Camera camera;
	public static Camera mainCamera {
		get {
			if (camera == null) {
				if (Camera.main != null) {
					camera = Camera.main;
				}
			}
			return camera;
		}
	}
	public static Vector3 mainCameraPos => mainCamera ? mainCamera.transform.position : Vector3.zero;
}
}
