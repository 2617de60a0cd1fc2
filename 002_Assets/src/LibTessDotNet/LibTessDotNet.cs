/*
 * Declares shared tessellator types: a callback that combines vertex data at a position using
 * weights, a vertex with position and user data, and option enums.
 */
using System.Runtime.CompilerServices;

namespace LibTessDotNet;

public delegate object CombineCallback(Vec3 position, object[] data, float[] weights);

public enum ContourOrientation
{
	Original,
	Clockwise,
	CounterClockwise
}

public struct ContourVertex
{
	public Vec3 Position;

	public object Data;
}

public enum ElementType
{
	Polygons,
	ConnectedPolygons,
	BoundaryContours
}

public enum WindingRule
{
	EvenOdd,
	NonZero,
	Positive,
	Negative,
	AbsGeqTwo,
}
