/*
 * Keeps a reactive flag that is true while InControl's InputManager lists at least one device. The
 * static constructor re-reads the device count whenever a device is attached, detached or the
 * active device changes, and the flag is exposed read-only.
 */
using com.beltelor.LORVARELLib.Reactive;
using InControl;

namespace com.beltelor.ObroVia.Components.Controller {
  public static class ControllerIsConnected {
    static readonly IRxRef<bool> _isConnected = RxRef.a(hasDevices);

    static bool hasDevices => InputManager.Devices.Count != 0;
    static void updateIsConnected() => _isConnected.value = hasDevices;
    public static IRxVal<bool> isConnected => _isConnected;

    static ControllerIsConnected() {
      InputManager.OnDeviceAttached += _ => updateIsConnected();
      InputManager.OnDeviceDetached += _ => updateIsConnected();
      InputManager.OnActiveDeviceChanged += _ => updateIsConnected();
    }
  }
}
