/*
 * Supplies FormattableString and FormattableStringFactory in the System namespaces so that
 * interpolated strings can be taken as FormattableString. The factory only stores the format and
 * the argument array. Formatting is deferred until ToString picks a culture, and Invariant fixes
 * it to the invariant culture.
 */
using System.Globalization;

namespace System {
  public abstract class FormattableString : IFormattable {
    public abstract string Format { get; }
    public abstract object[] GetArguments();
    public abstract int ArgumentCount { get; }
    public abstract object GetArgument(int index);
    public abstract string ToString(IFormatProvider formatProvider);

    string IFormattable.ToString(string ignored, IFormatProvider formatProvider) =>
      ToString(formatProvider);

    public static string Invariant(FormattableString formattable) {
      if (formattable == null) throw new ArgumentNullException(nameof(formattable));
      return formattable.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Uses the current culture, so 1.5 formats as "1,5" under a culture with a comma decimal
    /// separator, while Invariant gives "1.5".
    /// </summary>
    public override string ToString() => ToString(CultureInfo.CurrentCulture);
  }
}

namespace System.Runtime.CompilerServices {
  public static class FormattableStringFactory {
    public static FormattableString Create(string format, params object[] arguments) {
      if (format == null) throw new ArgumentNullException(nameof(format));
      if (arguments == null) throw new ArgumentNullException(nameof(arguments));
      return new ConcreteFormattableString(format, arguments);
    }

    sealed class ConcreteFormattableString : FormattableString {
      readonly string _format;
      readonly object[] _arguments;

      internal ConcreteFormattableString(string format, object[] arguments) {
        _format = format;
        _arguments = arguments;
      }

      public override string Format => _format;
      public override object[] GetArguments() => _arguments;
      public override int ArgumentCount => _arguments.Length;
      /// <summary>
      /// Indexes the stored array directly, so an index outside 0 to ArgumentCount minus 1 throws
      /// IndexOutOfRangeException.
      /// </summary>
      public override object GetArgument(int index) => _arguments[index];
      public override string ToString(IFormatProvider formatProvider) =>
        string.Format(formatProvider, _format, _arguments);
    }
  }
}
