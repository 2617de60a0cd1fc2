/*
 * Streams endless hill terrain with two path terrains of length size that leapfrog as the main
 * camera moves. terrain1 covers lastGenerated minus 2·size to lastGenerated minus size, and
 * terrain2 the span after it. Each rebuild is followed by a swap that restores this layout.
 */
using UnityEngine;

namespace Assets.Code.Utils {
public class HillTerrain : MonoBehaviour {

	public HillGeneratorBase generator;
	public Ferr2DT_PathTerrain terrain1;
	public Ferr2DT_PathTerrain terrain2;

	public float size = 100;
	public float spacing = 10;

	float lastGenerated;

	public void Start() {
		generateTerrain(terrain1, 0);
		generateTerrain(terrain2, size);
		lastGenerated = size*2;
	}

	void generateTerrain(Ferr2DT_PathTerrain terrain, float offset) {
		generator.generateSegment(terrain.Path.pathVerts, offset, offset+size, spacing);
		terrain.Build();
	}

	public void FixedUpdate() {
    	var cam = Camera.main;
    	if(cam == null) return;

    	float x = cam.transform.position.x;

    	// With size 100 and lastGenerated 200, passing x = 150 rebuilds the rear piece at 200 to
    	// 300. Dropping below about 33.3 lowers lastGenerated and rebuilds the front piece one
    	// span behind the rear one.
    	if(x > lastGenerated-size/2) {
    		generateTerrain(terrain1, lastGenerated);
    		lastGenerated += size;
    		swapTerrans();
    	} else if(x < lastGenerated-size*(5f/3)) {
    		lastGenerated -= size;
    		generateTerrain(terrain2, lastGenerated-size*2);
    		swapTerrans();
    	}
	}

	void swapTerrans() {
		var tmp = terrain1;
		terrain1 = terrain2;
		terrain2 = tmp;
	}
}
}
