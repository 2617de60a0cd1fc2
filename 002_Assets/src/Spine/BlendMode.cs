/*
 * Names the four blend modes: normal, additive, multiply and screen.
 */
using System.Runtime.CompilerServices;

namespace Spine;

public enum BlendMode
{
    normal, additive, multiply, screen
}
