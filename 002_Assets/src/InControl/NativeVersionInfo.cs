/*
 * Holds a four-part version number in major, minor, patch and build fields.
 */
namespace InControl;


public struct NativeVersionInfo
{
	public uint major;
	public uint minor;
	public uint patch;
	public uint build;
}
