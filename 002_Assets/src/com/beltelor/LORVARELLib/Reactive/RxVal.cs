using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Reactive {
  /// <summary>A value that changes over time. Subscribing pushes the current value at once.</summary>
  public interface IRxVal<out A> : IObservable<A> {
    A value { get; }
  }

  public interface IRxRef<A> : IRxVal<A>, Data.Ref<A> {
    new A value { get; set; }
  }

  public class RxRef<A> : Observable<A>, IRxRef<A> {
    A _value;

    public RxRef(A value) { _value = value; }

    /// <summary>Setting an equal value pushes nothing.</summary>
    public A value {
      get => _value;
      set {
        if (EqualityComparer<A>.Default.Equals(_value, value)) return;
        _value = value;
        submit(value);
      }
    }

    public override ISubscription subscribe(IObserver<A> observer) {
      var sub = base.subscribe(observer);
      observer.push(_value);
      return sub;
    }

    /// <summary>Pairs of (old, new) values, for every change after subscribing.</summary>
    public IObservable<Tpl<A, A>> changes() {
      var subject = new Subject<Tpl<A, A>>();
      var last = _value;
      base.subscribe(new Observer<A>(v => {
        var old = last;
        last = v;
        subject.push(F.t(old, v));
      }));
      return subject;
    }

    public override string ToString() => $"RxRef({_value})";
  }

  public static class RxRef {
    public static IRxRef<A> a<A>(A value) => new RxRef<A>(value);
  }

  public static class RxVal {
    public static IRxVal<A> a<A>(A value) => new RxRef<A>(value);
    public static IRxVal<A> cached<A>(A value) => new RxRef<A>(value);

    /// <summary>Holds the value computed from the source, following it as it changes.</summary>
    public static IRxVal<B> map<A, B>(this IRxVal<A> src, Fn<A, B> mapper) {
      var rx = new RxRef<B>(mapper(src.value));
      src.subscribe(new Observer<A>(a => rx.value = mapper(a)));
      return rx;
    }

    /// <summary>True while any of the values equals searchFor.</summary>
    public static IRxVal<bool> anyOf(IEnumerable<IRxVal<bool>> vals, bool searchFor = true) {
      var arr = vals.ToArray();
      Fn<bool> compute = () => arr.Any(v => v.value == searchFor);
      var rx = new RxRef<bool>(compute());
      foreach (var v in arr) v.subscribe(new Observer<bool>(_ => rx.value = compute()));
      return rx;
    }
  }
}
