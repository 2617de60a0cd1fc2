using System;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using static com.beltelor.LORVARELLib.Functional.F;

namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller {
  public static class AdNetworkState {
    /// <summary>
    /// Wraps a value in the Ready state.
    /// </summary>
    public static IAdNetworkState<A> ready<A>(A a) => new AdNetworkState<A>.Ready(a);
    public static bool isReady<A>(this IAdNetworkState<A> state) => state.value.isDefined;
    /// <summary>
    /// Finished with no value means the network produced no ad.
    /// </summary>
    public static bool noAd<A>(this IAdNetworkState<A> state) => state.finished && state.value.isEmpty;
    public static bool isStarted<A>(this IAdNetworkState<A> state) => state is AdNetworkState<A>.Started;
    public static bool isDelayed<A>(this IAdNetworkState<A> state) => state is AdNetworkState<A>.StartedDelayed;
    public static bool isConsuming<A>(this IAdNetworkState<A> state) => state is AdNetworkState<A>.Retrieved;
    /// <summary>
    /// Any state that is not finished still counts as fetching.
    /// </summary>
    public static bool isFetching<A>(this IAdNetworkState<A> state) => !state.finished;
  }

  /*
   * Models the states of an ad network request, and each state exposes an optional value and a
   * finished flag. Started and StartedDelayed are unfinished, while NoAd, Retrieved and Ready are
   * finished. The value-less states are singletons with private constructors, so they can be
   * compared by reference. Ready wraps a value and compares by that value.
   */
  public static class AdNetworkState<A> {
    public class Started : IAdNetworkState<A> {
      Started() {}

      public Option<A> value => Option<A>.None;
      public bool finished => false;

      public override string ToString() => nameof(Started);
      public static readonly IAdNetworkState<A> instance = new Started();
    }

    public class StartedDelayed : IAdNetworkState<A> {
      StartedDelayed() {}

      public Option<A> value => Option<A>.None;
      public bool finished => false;

      public override string ToString() => nameof(StartedDelayed);
      public static readonly IAdNetworkState<A> instance = new StartedDelayed();
    }

    public class NoAd : IAdNetworkState<A> {
      NoAd() {}

      public Option<A> value => Option<A>.None;
      public bool finished => true;

      public override string ToString() => nameof(NoAd);
      public static readonly IAdNetworkState<A> instance = new NoAd();
    }

    public class Retrieved : IAdNetworkState<A> {
      Retrieved() {}
    
      /// <summary>
      /// Finished yet carrying no value, the same as NoAd; only Ready ever returns Some.
      /// </summary>
      public Option<A> value => Option<A>.None;
      public bool finished => true;

      public override string ToString() => nameof(Retrieved);
      public static readonly IAdNetworkState<A> instance = new Retrieved();
    }

    public class Ready : IAdNetworkState<A>, IEquatable<Ready> {
      public Option<A> value { get; }

      public Ready(A a) { value = a.some(); }

      public bool finished => true;

      /// <summary>
      /// value is always Some here because the constructor sets it, so get has a value to return.
      /// </summary>
      public override string ToString() => $"{nameof(Ready)}({value.get})";

      public bool Equals(Ready other) {
        if (ReferenceEquals(other, null)) return false;
        if (ReferenceEquals(this, other)) return true;
        return value.Equals(other.value);
      }

      public override bool Equals(object obj) {
        if (ReferenceEquals(obj, null)) return false;
        if (ReferenceEquals(this, obj)) return true;
        // The exact-type check means an instance of a subclass of Ready is never equal to a Ready.
        return obj.GetType() == GetType() && Equals((Ready) obj);
      }

      public override int GetHashCode() => value.GetHashCode();

      /// <summary>
      /// Goes through object.Equals, which returns true for two nulls and false for one null before
      /// calling the override.
      /// </summary>
      public static bool operator ==(Ready left, Ready right) => Equals(left, right);

      public static bool operator !=(Ready left, Ready right) => !Equals(left, right);
    }
  }
}
