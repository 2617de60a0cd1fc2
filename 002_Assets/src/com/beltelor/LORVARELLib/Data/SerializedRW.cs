/*
 * Turns values into bytes and back. Each ISerializedRW writes a value as a Rope and reads it from
 * a byte array at an offset, reporting how many bytes it took so that readers can be chained. The
 * Lambda wrapper turns any exception while reading into None. Readers for strings, ushorts, bytes
 * and durations are combined with map, mapTry and and.
 */
using System;
using System.IO;
using System.Text;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Data {
  /// <summary>Bytes written by a serializer.</summary>
  public class Rope {
    readonly byte[] bytes;
    public Rope(byte[] bytes) { this.bytes = bytes; }
    /// <summary>
    /// Gives back the same array the Rope was built with, not a copy.
    /// </summary>
    public byte[] toArray() => bytes;
  }

  public struct DeserializeInfo<A> {
    public readonly A value;
    /// <summary>How many bytes the value took.</summary>
    public readonly int bytesRead;

    public DeserializeInfo(A value, int bytesRead) {
      this.value = value;
      this.bytesRead = bytesRead;
    }
  }

  /// <summary>Writes A to bytes and reads it back from a byte array at an offset.</summary>
  public interface ISerializedRW<A> {
    Rope serialize(A a);
    Option<DeserializeInfo<A>> deserialize(byte[] serialized, int startIndex);
  }

  public static class SerializedRW {
    class Lambda<A> : ISerializedRW<A> {
      readonly Fn<A, byte[]> write;
      readonly Fn<byte[], int, Option<DeserializeInfo<A>>> read;

      public Lambda(Fn<A, byte[]> write, Fn<byte[], int, Option<DeserializeInfo<A>>> read) {
        this.write = write;
        this.read = read;
      }

      public Rope serialize(A a) => new Rope(write(a));

      public Option<DeserializeInfo<A>> deserialize(byte[] serialized, int startIndex) {
        // A read past the end of the array, for example, throws and comes back as None.
        try { return read(serialized, startIndex); }
        catch (Exception) { return Option<DeserializeInfo<A>>.None; }
      }
    }

    /// <summary>UTF-8 bytes after a 4-byte length.</summary>
    public static readonly ISerializedRW<string> str = new Lambda<string>(
      s => {
        var bytes = Encoding.UTF8.GetBytes(s);
        var res = new byte[4 + bytes.Length];
        // The length goes first, in the platform's byte order: "hi" becomes 4 length bytes holding
        // 2, then 2 text bytes, 6 bytes in all.
        BitConverter.GetBytes(bytes.Length).CopyTo(res, 0);
        bytes.CopyTo(res, 4);
        return res;
      },
      (arr, idx) => {
        var len = BitConverter.ToInt32(arr, idx);
        // A negative length, or one running past the array, gives None: with 10 bytes, offset 0
        // and length 8, 0 + 4 + 8 = 12 > 10.
        if (len < 0 || idx + 4 + len > arr.Length) return Option<DeserializeInfo<string>>.None;
        return F.some(new DeserializeInfo<string>(Encoding.UTF8.GetString(arr, idx + 4, len), 4 + len));
      }
    );

    public static readonly ISerializedRW<ushort> uShort = new Lambda<ushort>(
      BitConverter.GetBytes,
      (arr, idx) => F.some(new DeserializeInfo<ushort>(BitConverter.ToUInt16(arr, idx), 2))
    );

    public static readonly ISerializedRW<byte> byte_ = new Lambda<byte>(
      b => new[] { b },
      (arr, idx) => F.some(new DeserializeInfo<byte>(arr[idx], 1))
    );

    /// <summary>Milliseconds as 4 bytes.</summary>
    public static readonly ISerializedRW<Duration> duration = new Lambda<Duration>(
      d => BitConverter.GetBytes(d.millis),
      (arr, idx) => F.some(new DeserializeInfo<Duration>(new Duration(BitConverter.ToInt32(arr, idx)), 4))
    );

    /// <summary>
    /// The byte count comes from the inner reader, and a None from deserialize rejects a value the
    /// inner reader accepted.
    /// </summary>
    public static ISerializedRW<B> map<A, B>(ISerializedRW<A> rw, Fn<A, Option<B>> deserialize, Fn<B, A> serialize) =>
      new Lambda<B>(
        b => rw.serialize(serialize(b)).toArray(),
        (arr, idx) => rw.deserialize(arr, idx).flatMap(info =>
          deserialize(info.value).map(b => new DeserializeInfo<B>(b, info.bytesRead))
        )
      );

    /// <summary>Like map, where a throwing deserialize gives None.</summary>
    public static ISerializedRW<B> mapTry<A, B>(ISerializedRW<A> rw, Fn<A, B> deserialize, Fn<B, A> serialize) =>
      map(rw, a => F.doTry(() => deserialize(a)).toOption, serialize);

    /// <summary>A, then B.</summary>
    public static ISerializedRW<Tpl<A, B>> and<A, B>(ISerializedRW<A> aRW, ISerializedRW<B> bRW) =>
      new Lambda<Tpl<A, B>>(
        t => {
          // A's bytes come first, and B is read where A ended: a string "hi" then a ushort reads
          // the ushort at idx + 6 and reports 8 bytes.
          var ms = new MemoryStream();
          ms.Write(aRW.serialize(t._1).toArray());
          ms.Write(bRW.serialize(t._2).toArray());
          return ms.ToArray();
        },
        (arr, idx) => aRW.deserialize(arr, idx).flatMap(a =>
          bRW.deserialize(arr, idx + a.bytesRead).map(b =>
            new DeserializeInfo<Tpl<A, B>>(F.t(a.value, b.value), a.bytesRead + b.bytesRead)
          )
        )
      );
  }
}
