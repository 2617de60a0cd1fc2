/*
 * Names the unit for touch measurements, either percent or pixels.
 */
namespace InControl;


public enum TouchUnitType
{
	Percent,
	Pixels
}
