/*
 * Keeps one byte blob in a file under the persistent data path, wrapping each file operation in a
 * Try so IO errors come back as failed values.
 */
using System.IO;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELLib.caching {
  /// <summary>A file under the application's persistent data folder.</summary>
  public class FileCachedBlob : ICachedBlob<byte[]> {
    public readonly string path;

    public FileCachedBlob(string name) { path = Path.Combine(Application.persistentDataPath, name); }

    public Try<Unit> store(byte[] data) => F.doTry(() => {
      File.WriteAllBytes(path, data);
      return F.unit;
    });

    /// <summary>
    /// A missing file gives None, while a file that exists but cannot be read gives Some of a
    /// failed Try.
    /// </summary>
    public Option<Try<byte[]>> read() =>
      File.Exists(path) ? F.some(F.doTry(() => File.ReadAllBytes(path))) : F.none<Try<byte[]>>();

    public Try<Unit> clear() => F.doTry(() => {
      File.Delete(path);
      return F.unit;
    });

    public override string ToString() => $"{nameof(FileCachedBlob)}({path})";
  }
}
