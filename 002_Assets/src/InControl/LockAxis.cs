/*
 * Names the axis to lock, with None meaning no lock.
 */
using System.Runtime.CompilerServices;

namespace InControl;


public enum LockAxis
{
	None,
	Horizontal,
	Vertical
}
