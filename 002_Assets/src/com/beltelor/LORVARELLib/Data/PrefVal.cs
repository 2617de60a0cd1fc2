/*
 * Stores typed values in PlayerPrefs as strings. An IPrefValueRW pairs a write to text with a read
 * that gives None for text it can't parse. PrefVal reads through its rw on every get, falls back
 * to its default, and saves on every set. Storage supplies readers and writers for bool, int,
 * DateTime and sets, and toRxRef links a PrefVal to an RxRef.
 */
using System;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Data {
  /// <summary>Reads a value from its stored string and writes it back.</summary>
  public interface IPrefValueRW<A> {
    Option<A> read(string stored);
    string write(A a);
  }

  public static class PrefValRW {
    class Lambda<A> : IPrefValueRW<A> {
      readonly Fn<string, Option<A>> _read;
      readonly Fn<A, string> _write;

      public Lambda(Fn<A, string> write, Fn<string, Option<A>> read) {
        _write = write;
        _read = read;
      }

      public Option<A> read(string stored) => _read(stored);
      public string write(A a) => _write(a);
    }

    public static IPrefValueRW<A> custom<A>(Fn<A, string> serialize, Fn<string, Option<A>> deserialize) =>
      new Lambda<A>(serialize, deserialize);

    /// <summary>The serializer's bytes in base64.</summary>
    public static IPrefValueRW<A> serialized<A>(ISerializedRW<A> rw) => custom(
      a => Convert.ToBase64String(rw.serialize(a).toArray()),
      s => F.doTry(() => Convert.FromBase64String(s)).toOption.flatMap(b => rw.deserialize(b, 0)).map(i => i.value)
    );

    /// <summary>None is stored as an empty string.</summary>
    public static IPrefValueRW<Option<A>> opt<A>(ISerializedRW<A> rw) {
      var inner = serialized(rw);
      // Empty text reads as Some(None), a stored None. Base64 that fails to decode or deserialize
      // gives plain None, which a PrefVal turns into its default.
      return custom(
        o => o.fold("", inner.write),
        s => s.Length == 0 ? F.some(Option<A>.None) : inner.read(s).map(F.some)
      );
    }
  }

  /// <summary>A value kept in PlayerPrefs under a key; the default until it is set.</summary>
  public class PrefVal<A> : Ref<A> {
    readonly string key;
    readonly A defaultValue;
    readonly IPrefValueRW<A> rw;

    public PrefVal(string key, A defaultValue, IPrefValueRW<A> rw) {
      this.key = key;
      this.defaultValue = defaultValue;
      this.rw = rw;
    }

    public A value {
      // Nothing is cached: each get parses the stored string again, and both a missing key and an
      // unreadable string give the default.
      get => PlayerPrefs.HasKey(key) ? rw.read(PlayerPrefs.GetString(key)).getOrElse(defaultValue) : defaultValue;
      set {
        PlayerPrefs.SetString(key, rw.write(value));
        // Saving on every set writes each change out at once, at the cost of one save per write.
        PlayerPrefs.Save();
      }
    }

    public override string ToString() => $"{nameof(PrefVal<A>)}({key}: {value})";
  }

  public static class PrefVal {
    public class Storage {
      public PrefVal<A> create<A>(string key, A defaultValue, IPrefValueRW<A> rw) =>
        new PrefVal<A>(key, defaultValue, rw);

      public PrefVal<A> custom<A>(string key, A defaultValue, Fn<A, string> serialize, Fn<string, Option<A>> deserialize) =>
        create(key, defaultValue, PrefValRW.custom(serialize, deserialize));

      /// <summary>
      /// Any text other than "1" reads as false, so this reader never gives None.
      /// </summary>
      public PrefVal<bool> boolean(string key, bool defaultValue) =>
        custom(key, defaultValue, b => b ? "1" : "0", s => F.some(s == "1"));

      public PrefVal<int> integer(string key, int defaultValue) =>
        custom(key, defaultValue, i => i.ToString(), s => int.TryParse(s, out var i) ? F.some(i) : F.none<int>());

      public PrefVal<DateTime> dateTime(string key, DateTime defaultValue) =>
        custom(
          key, defaultValue, d => d.ToBinary().ToString(CultureInfo.InvariantCulture),
          s => long.TryParse(s, out var l) ? F.some(DateTime.FromBinary(l)) : F.none<DateTime>()
        );

      /// <summary>
      /// Elements in base64, comma separated. When canBeNull, null is a value of its own, stored as
      /// "-", and the default.
      /// </summary>
      public PrefVal<ImmutableHashSet<A>> hashSet<A>(string key, ISerializedRW<A> rw, bool canBeNull = false) {
        var el = PrefValRW.serialized(rw);
        return custom(
          key, canBeNull ? null : ImmutableHashSet<A>.Empty,
          set => set == null ? "-" : string.Join(",", set.Select(el.write)),
          s => {
            if (s == "-") return canBeNull ? F.some<ImmutableHashSet<A>>(null) : F.none<ImmutableHashSet<A>>();
            // Empty text means an empty set, because splitting it would give one empty element to
            // read. Base64 has no commas, so the split never cuts an element.
            var read = (s.Length == 0 ? new string[0] : s.Split(',')).Select(el.read).ToArray();
            // One unreadable element makes the whole read None, so the pref falls back to its
            // default; equal elements collapse into one.
            return read.All(o => o.isSome)
              ? F.some(read.Select(o => o.get).ToImmutableHashSet()) : F.none<ImmutableHashSet<A>>();
          }
        );
      }
    }

    public static readonly Storage player = new Storage();

    /// <summary>An RxRef that writes each new value to the pref.</summary>
    public static RxRef<A> toRxRef<A>(this PrefVal<A> pref) {
      var rx = new RxRef<A>(pref.value);
      // The value is read from PlayerPrefs once, above; writes to the same key that don't go
      // through this RxRef are not seen by it.
      rx.subscribe(v => pref.value = v);
      return rx;
    }
  }
}
