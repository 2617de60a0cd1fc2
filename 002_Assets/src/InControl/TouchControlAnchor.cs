/*
 * Lists the nine anchor points of a three-by-three grid for placing a touch control.
 */
namespace InControl;


public enum TouchControlAnchor
{
	TopLeft,
	CenterLeft,
	BottomLeft,
	TopCenter,
	Center,
	BottomCenter,
	TopRight,
	CenterRight,
	BottomRight
}
