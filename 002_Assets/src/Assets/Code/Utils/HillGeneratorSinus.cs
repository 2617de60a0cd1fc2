/*
 * Hill curve built from the enabled SinusData entries, each multiplying a sine factor around 1, a
 * Perlin factor around 1 and totalMult.
 */
using System;
using UnityEngine;

namespace Assets.Code.Utils {
  public class HillGeneratorSinus: HillGeneratorBase {


	[Serializable]
	public struct SinusData {
		public float sinScale;
		public float sinMult;
		public float perlinScale;
		public float perlinY;
		public float perlinMult;
		public float totalMult;
		public bool enabled;
	}

	public SinusData[] vars;

	public override double hillFunction(double x) {
		double y = 0;

		for(int i=0; i<vars.Length; i++) {
			if (!vars[i].enabled)
				continue;
			y += ( (Math.Sin(x*vars[i].sinScale) * vars[i].sinMult + 1) 
				* ((Mathf.PerlinNoise((float)x*vars[i].perlinScale, vars[i].perlinY) - 0.5f) * vars[i].perlinMult + 1f)
				* vars[i].totalMult);
		}

		// Left of the origin a slope of 20 is added, so x = -2 adds 40 and the curve rises away
		// from the start.
		if(x<0) y += (-x*20);

		return y;
	}

  }
}
