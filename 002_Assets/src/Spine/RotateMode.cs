/*
 * Names three rotation modes: tangent, chain, and chain with scale.
 */
using System.Runtime.CompilerServices;

namespace Spine;

public enum RotateMode
{
	Tangent, Chain, ChainScale
}
