using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace com.beltelor.LORVARELLib.Components.DebugConsole {
  /// <summary>
  /// In a debug build the back-quote key opens the console and closes it again. While open, it
  /// lists every command as an object named after it (under one named after its group), which a
  /// tap runs.
  /// </summary>
  public class DConsoleView : MonoBehaviour {
    class Entry : MonoBehaviour, IPointerClickHandler {
      internal DConsole.Command command;
      public void OnPointerClick(PointerEventData eventData) => DConsole.instance.run(command.group, command.name);
    }

    static DConsoleView current;
    bool keyWasDown;
    GameObject list;

    internal static void ensure() {
      if (current || !UnityEngine.Debug.isDebugBuild) return;
      var go = new GameObject("DConsole");
      DontDestroyOnLoad(go);
      current = go.AddComponent<DConsoleView>();
    }

    void Update() {
      var console = DConsole.instance;
      var down = Input.GetKey(KeyCode.BackQuote);
      if (down && !keyWasDown) {
        if (console.isShown) console.hide();
        else {
          console.show();
          showList(console);
        }
      }
      keyWasDown = down;
      if (!console.isShown && list) Destroy(list);
    }

    void showList(DConsole console) {
      if (list) Destroy(list);
      list = new GameObject("Commands");
      list.transform.SetParent(transform, false);
      foreach (var group in console.commands.GroupBy(c => c.group)) {
        var groupGo = new GameObject(group.Key);
        groupGo.transform.SetParent(list.transform, false);
        foreach (var c in group) {
          var go = new GameObject(c.name);
          go.transform.SetParent(groupGo.transform, false);
          var text = go.AddComponent<Text>();
          text.text = c.name;
          text.raycastTarget = false;
          go.AddComponent<Entry>().command = c;
        }
      }
    }
  }
}
