/*
 * Places coins along the generator's scaled hill curve in batches ahead of the main camera.
 */
using UnityEngine;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Extensions;

namespace Assets.Code.Utils {
public class HillCoins: MonoBehaviour {

	public HillGeneratorBase generator;
	public float interval = 100;
  public float spacing = 10;
  public float count = 10;

  public float coinOffset = 10;
	public GameObject coinPrefab;

  static float frameSize = 100;
  float lastGenerated = 0;

	public void Start() {
	}

	/// <summary>
	/// When camera x passes lastGenerated minus frameSize, count coins are placed, the first
	/// interval plus spacing past lastGenerated and the rest spacing apart. With interval 100,
	/// spacing 10 and count 10, starting from 0 gives coins at 110 to 200, and the next batch comes
	/// once x passes 100.
	/// </summary>
	public void FixedUpdate() {
    	var cam = Camera.main;
    	if(cam == null) return;

    	float x = cam.transform.position.x;

    	if(x > lastGenerated-frameSize) {
    		float pos = lastGenerated;
        	pos += interval;
        	for( int i=0; i<count; i++) {
        		pos += spacing;
        		putCoin( new Vector2(pos, (float)generator.hillFunctionScaled(pos) + coinOffset));
        	}
        	lastGenerated = pos;
    	}
	}

	void putCoin(Vector2 pos) {
		var c = Instantiate(coinPrefab);
		c.transform.position = pos;
	}
}
}
