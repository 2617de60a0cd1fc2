/*
 * Base for hill curves: subclasses override hillFunction, and callers sample it in world units
 * through generateSegment or hillFunctionScaled.
 */
using System.Collections.Generic;
using UnityEngine;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Extensions;

namespace Assets.Code.Utils {
public class HillGeneratorBase: MonoBehaviour {
	public Vector2 scale;

	/// <summary>
	/// Replaces points with steps + 3 samples, from one step before startX to one step past endX:
	/// start 0, end 100 and spacing 10 give 13 points from -10 to 110. steps is capped at
	/// MAX_STEPS.
	/// </summary>
	public virtual void generateSegment(List<Vector2> points, double startX, double endX, double spacing) {
		points.Clear();
		var diff = endX - startX;
		int steps = (int)(diff / spacing);

		if(steps > MAX_STEPS) {
			Log.info("generateSegment: too many steps " + steps);
			steps = MAX_STEPS;
		}

		for(int i=-1; i<=steps+1; i++) {
			var x = startX + diff / steps * i;
			points.Add(new Vector2((float)x, (float)hillFunction(x/scale.x) * scale.y));
		}
	}

  static int MAX_STEPS = 100000;

	public double hillFunctionScaled(double x) {
		return hillFunction(x/scale.x) * scale.y;
	}

	public virtual double hillFunction(double x) {
		return 0;
	}

  }
}
