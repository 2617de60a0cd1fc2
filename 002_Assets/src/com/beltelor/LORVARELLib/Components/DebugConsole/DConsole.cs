using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Data.typeclasses;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;

namespace com.beltelor.LORVARELLib.Components.DebugConsole {
  /// <summary>Gives the object a console command works on, when there is one.</summary>
  public delegate Option<A> HasObjFn<A>();

  /// <summary>
  /// The debug console: every part of the game registers its commands when the console is shown,
  /// and the tester runs them by group and name.
  /// </summary>
  public class DConsole {
    public struct Command {
      public readonly string group, name;
      public readonly Action run;

      public Command(string group, string name, Action run) {
        this.group = group;
        this.name = name;
        this.run = run;
      }

      public override string ToString() => $"{group}/{name}";
    }

    static readonly DConsole _instance = new DConsole();
    /// <summary>Each use makes sure the way to open the console is there (DConsoleView).</summary>
    public static DConsole instance { get { DConsoleView.ensure(); return _instance; } }
    public static readonly bool[] bools = { true, false };

    public event Act<DConsole> onShow;

    readonly List<Command> _commands = new List<Command>();
    public IReadOnlyList<Command> commands => _commands;
    public bool isShown { get; private set; }

    DConsole() { }

    /// <summary>Registers every part's commands anew and lists them.</summary>
    public void show() {
      _commands.Clear();
      onShow?.Invoke(this);
      isShown = true;
      foreach (var c in _commands) Log.info($"[DConsole] {c}");
    }

    public void hide() => isShown = false;

    /// <summary>Runs the command; false when no such command is registered.</summary>
    public bool run(string group, string name) {
      foreach (var c in _commands.Where(c => c.group == group && c.name == name).Take(1)) {
        c.run();
        return true;
      }
      return false;
    }

    public DConsoleRegistrar registrarFor(string group) => new DConsoleRegistrar(this, group);

    internal void add(Command command) => _commands.Add(command);
  }

  public class DConsoleRegistrar {
    readonly DConsole console;
    readonly string group;

    public DConsoleRegistrar(DConsole console, string group) {
      this.console = console;
      this.group = group;
    }

    public void register(string name, Action run) => console.add(new DConsole.Command(group, name, run));

    /// <summary>Logs what the function returns.</summary>
    public void register<A>(string name, Fn<A> run) => register(name, () => Log.info($"[DConsole] {name}: {run()}"));

    public void register<O>(string name, HasObjFn<O> obj, Act<O> run) =>
      register(name, () => obj().voidFold(() => Log.warn($"[DConsole] {name}: nothing to run on"), o => run(o)));

    public void register<O, A>(string name, HasObjFn<O> obj, Fn<O, A> run) =>
      register(name, obj, o => { Log.info($"[DConsole] {name}: {run(o)}"); });

    public void registerToggle(string name, Fn<bool> get, Act<bool> set) {
      register($"{name}?", get);
      foreach (var b in DConsole.bools) register($"{name} = {b}", () => set(b));
    }

    /// <summary>
    /// Shows the optional value and sets it: to None, to each preset, or a step up or down from it
    /// (from defaultVal when None).
    /// </summary>
    public void registerNumericOpt<A>(
      string name, Ref<Option<A>> r, A defaultVal, Numeric<A> num, ImmutableList<A> presets
    ) {
      register($"{name}?", () => r.value);
      register($"{name} = None", () => r.value = Option<A>.None);
      foreach (var preset in presets) register($"{name} = {preset}", () => r.value = F.some(preset));
      foreach (var step in new[] { 1, -1 })
        register($"{name} {step:+0;-0}", () => r.value = F.some(num.add(r.value.getOrElse(defaultVal), num.fromInt(step))));
    }

    public void registerToggle(string name, Ref<bool> r) => registerToggle(name, () => r.value, v => r.value = v);
  }
}
