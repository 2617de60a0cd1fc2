using System.Collections.Generic;
using System.Diagnostics;
using com.beltelor.LORVARELLib.Logger;

namespace com.beltelor.LORVARELLib.Utilities {
  /// <summary>Measures named, nested scopes of work.</summary>
  public interface ITiming {
    void openScope(string name);
    void closeScope();
    /// <summary>Counts one more item done in the open scope.</summary>
    void scopeIteration();
  }

  /// <summary>Logs how long each scope took, and how many items it went through.</summary>
  public class Timing : ITiming {
    class Scope {
      public readonly string name;
      public readonly Stopwatch watch = Stopwatch.StartNew();
      public int iterations;
      public Scope(string name) { this.name = name; }
    }

    readonly ILog log;
    readonly Stack<Scope> scopes = new Stack<Scope>();

    public Timing(ILog log) { this.log = log; }

    public void openScope(string name) => scopes.Push(new Scope(name));

    public void closeScope() {
      var s = scopes.Pop();
      if (log.isDebug()) log.debug($"[Timing] {s.name}: {s.watch.ElapsedMilliseconds}ms, {s.iterations} iterations");
    }

    public void scopeIteration() => scopes.Peek().iterations++;
  }
}
