using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Reactive {
  public interface ISubscription {
    bool isSubscribed { get; }
    /// <summary>Returns false when it was already unsubscribed.</summary>
    bool unsubscribe();
  }

  public class Subscription : ISubscription {
    Action onUnsubscribe;

    public Subscription(Action onUnsubscribe) { this.onUnsubscribe = onUnsubscribe; }

    public bool isSubscribed => onUnsubscribe != null;

    public bool unsubscribe() {
      if (onUnsubscribe == null) return false;
      var a = onUnsubscribe;
      onUnsubscribe = null;
      a();
      return true;
    }
  }

  public interface IObserver<in A> {
    void push(A value);
  }

  public interface IObservable<out A> {
    ISubscription subscribe(IObserver<A> observer);
  }

  public class Observer<A> : IObserver<A> {
    readonly Act<A> onValue;
    public Observer(Act<A> onValue) { this.onValue = onValue; }
    public void push(A value) => onValue(value);
  }

  /// <summary>
  /// A stream of values. Observers are called in the order they subscribed; one that subscribes
  /// while a value is being pushed gets the next value.
  /// </summary>
  public class Observable<A> : IObservable<A> {
    public static readonly Observable<A> empty = new Observable<A>();

    readonly List<IObserver<A>> observers = new List<IObserver<A>>();

    protected Observable() { }

    public int subscribers => observers.Count;

    public virtual ISubscription subscribe(IObserver<A> observer) {
      observers.Add(observer);
      return new Subscription(() => observers.Remove(observer));
    }

    protected void submit(A value) {
      foreach (var o in observers.ToArray()) o.push(value);
    }
  }

  /// <summary>An observable that anyone can push into.</summary>
  public class Subject<A> : Observable<A>, IObserver<A> {
    public void push(A value) => submit(value);
  }

  /// <summary>A subject that replays every pushed value to each new observer.</summary>
  public class ReplaySubject<A> : Subject<A> {
    readonly List<A> pushed = new List<A>();

    public new void push(A value) {
      pushed.Add(value);
      submit(value);
    }

    public override ISubscription subscribe(IObserver<A> observer) {
      foreach (var v in pushed.ToArray()) observer.push(v);
      return base.subscribe(observer);
    }
  }

  public static class Observable {
    public static IObservable<A> empty<A>() => Observable<A>.empty;

    /// <summary>Pushes once every frame.</summary>
    public static IObservable<Unit> everyFrame => Concurrent.ASync.everyFrame;
  }
}
