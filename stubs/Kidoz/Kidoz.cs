// Stand-in for the Kidoz ad SDK's Unity plug-in: only the types the game's config names.
namespace KidozSDK {
  public class Kidoz {
    public enum PANEL_TYPE { }
    public enum HANDLE_POSITION { }
  }
}
