/*
 * In edit mode, shapes a Ferr2DT path terrain from a sum of sine-times-Perlin terms; when play
 * starts, lays coins along the same curve.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.beltelor.LORVARELLib.Logger;

namespace Assets.Code.Utils {
[ExecuteInEditMode]
public class HillGenerator : MonoBehaviour {

	public Vector3[] vars;
	public Vector2 scale = Vector2.one;

	public float size = 1;
	public float steps = 10;

	public GameObject coinPrefab;
  public float coinOffset;
  public float coinSpacing;
  public float coinInterval;
  public int coinCount;

	/// <summary>
	/// Rebuilds the path on every edit-mode Update from steps samples taken from 0 up to size,
	/// excluding size: size 1 and steps 10 give x = 0, 0.1 … 0.9, each scaled by scale.
	/// </summary>
	public void Update() {
		if(!Application.isPlaying) {
			var terrain = GetComponent<Ferr2DT_PathTerrain>();
			var path = terrain.Path;

			var points = new List<Vector2>();

			for(int i=0; i<steps; i++) {
				float x = (size/steps)*i;
				points.Add(new Vector2(x*scale.x, (float)hillFunction(x) * scale.y));
			}

			path.pathVerts = points;
			terrain.Build();
		}
	}

	public void Start() {
		if(!Application.isPlaying) return;
		// With no interval and no spaced coins x never grows.
		if (coinInterval + coinSpacing * coinCount <= 0) return;

		float x = 0;
		// Each pass adds coinInterval, then places coinCount coins coinSpacing apart; x is in
		// world units and is divided by scale.x before hillFunction is called.
		while (x < size * scale.x) {
			x += coinInterval;
			for( int i=0; i<coinCount; i++) {
				putCoin(new Vector2(x, (float)hillFunction(x/scale.x) * scale.y + coinOffset));
				x += this.coinSpacing;
			}
		}
	}

	void putCoin(Vector2 pos) {
		var c = Instantiate(coinPrefab);
		c.transform.position = pos;
	}

	/// <summary>
	/// Each vars entry adds sin(x·vars.x) times Perlin noise at (x, vars.y), weighted by vars.z; an
	/// empty array gives 0.
	/// </summary>
	public double hillFunction(double x) {
		double ret = 0;

		for(int i=0; i<vars.Length; i++) {
			ret += Math.Sin(x * vars[i].x) * Mathf.PerlinNoise((float)x, vars[i].y) * vars[i].z;
		}
        
		return ret;
	}

}
}
