/*
 * Names how a native device is connected, backed by a ushort.
 */
namespace InControl;

public enum NativeDeviceTransportType : ushort
{
	Unknown,
	USB,
	Bluetooth
}
