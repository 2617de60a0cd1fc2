/*
 * Names how a position is given, as a fixed value or a percent.
 */
using System.Runtime.CompilerServices;

namespace Spine;

public enum PositionMode
{
	Fixed, Percent
}
