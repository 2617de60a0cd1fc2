/*
 * Names the kind of pointer behind a touch: direct, indirect, stylus or mouse.
 */
namespace InControl;


public enum TouchType
{
	Direct,
	Indirect,
	Stylus,
	Mouse
}
