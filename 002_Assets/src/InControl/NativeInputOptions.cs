/*
 * Groups native input options: an update rate and switches for XInput and sleep prevention.
 */
namespace InControl;


public struct NativeInputOptions
{
	public ushort updateRate;
	public bool enableXInput;
	public bool preventSleep;
}
