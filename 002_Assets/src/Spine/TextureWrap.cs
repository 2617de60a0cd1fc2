/*
 * Names the three texture wrap modes: mirrored repeat, clamp to edge and repeat.
 */
using System.Runtime.CompilerServices;

namespace Spine;

public enum TextureWrap
{
	MirroredRepeat,
	ClampToEdge,
	Repeat
}
