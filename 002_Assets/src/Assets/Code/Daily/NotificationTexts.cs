/*
 * Holds one title and one text for a reminder. The lists class draws them at random from inspector
 * lists and falls back on the defaults it is given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code.Daily {
  public struct NotificationTexts {
    public readonly string title, text;

    public NotificationTexts(string title, string text) {
      this.title = title;
      this.text = text;
    }

    public override string ToString() => $"{nameof(NotificationTexts)}['{title}', '{text}']";
  }

  /// <summary>Titles and texts set in the inspector; a reminder picks one of each at random.</summary>
  [Serializable]
  public class NotificationTextsLists {
    public List<string> titles = new List<string>(), texts = new List<string>();

    /// <summary>
    /// A null or empty list gives the default. Otherwise Random.Range excludes its upper bound:
    /// with 3 entries the index is 0, 1 or 2.
    /// </summary>
    static string random(List<string> list, string defaultValue) =>
      list == null || list.Count == 0 ? defaultValue : list[UnityEngine.Random.Range(0, list.Count)];

    /// <summary>
    /// The title and the text are drawn independently, so the title at one index can be paired with
    /// the text at another.
    /// </summary>
    public NotificationTexts randomLocalNotificationText(string defaultTitle, string defaultText) =>
      new NotificationTexts(random(titles, defaultTitle), random(texts, defaultText));
  }
}
