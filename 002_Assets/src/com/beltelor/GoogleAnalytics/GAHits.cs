/*
 * Analytics hits (event, app view, timing and item) all derive from GAHit, so each one can carry
 * the install referrer. IGAClient receives them, one method per kind. withDefaultReferrer wraps a
 * client so that every hit gets the given referrer unless it already has one, and then forwards it
 * to the inner client.
 */
using System.Collections.Generic;
using System.Linq;

namespace com.beltelor.GoogleAnalytics {
  /// <summary>A custom dimension slot.</summary>
  public interface IDimension : IIndexed { }

  /// <summary>Where the install came from: the utm_* parameters of the install referrer.</summary>
  public class GAReferrer {
    /// <summary>
    /// Maps each utm_* name to its value after unescaping.
    /// </summary>
    public readonly IReadOnlyDictionary<string, string> parameters;

    public GAReferrer(IReadOnlyDictionary<string, string> parameters) { this.parameters = parameters; }

    /// <summary>Reads "utm_source=a&amp;utm_medium=b"; a leading '?' is skipped.</summary>
    public static GAReferrer fromQueryString(string query) => new GAReferrer(
      query.TrimStart('?').Split('&').Where(p => p.Length != 0)
        .Select(p => p.Split('=', 2))
        .ToDictionary(kv => System.Uri.UnescapeDataString(kv[0]), kv => kv.Length > 1 ? System.Uri.UnescapeDataString(kv[1]) : "")
    );

    /// <summary>
    /// The pairs are joined with '&amp;' and not escaped again, so {utm_source: a, utm_medium: b}
    /// prints as GAReferrer[utm_source=a&amp;utm_medium=b].
    /// </summary>
    public override string ToString() =>
      $"{nameof(GAReferrer)}[{string.Join("&", parameters.Select(kv => $"{kv.Key}={kv.Value}"))}]";
  }

  /// <summary>Every hit can carry the referrer of the install.</summary>
  public abstract class GAHit {
    /// <summary>
    /// The setter is internal, so code outside this assembly cannot set the referrer; the wrapper
    /// below sets it.
    /// </summary>
    public GAReferrer referrer { get; internal set; }
  }

  public class GAEvent : GAHit {
    /// <summary>
    /// category and action default to null when they are not passed.
    /// </summary>
    public readonly string eventName, category, action;

    public GAEvent(string eventName, string category = null, string action = null) {
      this.eventName = eventName;
      this.category = category;
      this.action = action;
    }

    public override string ToString() => $"{nameof(GAEvent)}[{eventName}, {category}, {action}]";
  }

  public class GAAppView : GAHit {
    public readonly string screenName;
    public GAAppView(string screenName) { this.screenName = screenName; }
    public override string ToString() => $"{nameof(GAAppView)}[{screenName}]";
  }

  public class GATiming : GAHit {
    public readonly string category, variable, label;
    public readonly int millis;

    public GATiming(string category, string variable, int millis, string label) {
      this.category = category;
      this.variable = variable;
      this.millis = millis;
      this.label = label;
    }

    public override string ToString() => $"{nameof(GATiming)}[{category}, {variable}, {millis}ms, {label}]";
  }

  public class GAItem : GAHit {
    public readonly string name, sku;

    public GAItem(string name, string sku) {
      this.name = name;
      this.sku = sku;
    }

    public override string ToString() => $"{nameof(GAItem)}[{name}, {sku}]";
  }

  public interface IGAClient {
    void Event(GAEvent data);
    void AppView(GAAppView data);
    void Item(GAItem data);
    void Timing(GATiming data);
  }

  public static class IGAClientExts {
    /// <summary>Sets the referrer on every hit that has none before handing it on.</summary>
    public static IGAClient withDefaultReferrer(this IGAClient client, GAReferrer referrer) =>
      new WithReferrer(client, referrer);

    class WithReferrer : IGAClient {
      readonly IGAClient client;
      readonly GAReferrer referrer;

      public WithReferrer(IGAClient client, GAReferrer referrer) {
        this.client = client;
        this.referrer = referrer;
      }

      /// <summary>
      /// The hit object itself is changed, and ??= keeps a referrer that is already set. With
      /// withDefaultReferrer(withDefaultReferrer(c, r1), r2), the outer wrapper sets r2 first and
      /// the inner one keeps it. A hit that is reused later still carries its referrer.
      /// </summary>
      A set<A>(A hit) where A : GAHit {
        hit.referrer ??= referrer;
        return hit;
      }

      public void Event(GAEvent data) => client.Event(set(data));
      public void AppView(GAAppView data) => client.AppView(set(data));
      public void Item(GAItem data) => client.Item(set(data));
      public void Timing(GATiming data) => client.Timing(set(data));
    }
  }
}
