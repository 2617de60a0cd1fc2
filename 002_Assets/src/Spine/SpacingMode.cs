/*
 * Names how spacing is measured: by length, as a fixed value, or as a percent.
 */
using System.Runtime.CompilerServices;

namespace Spine;

public enum SpacingMode
{
	Length, Fixed, Percent
}
