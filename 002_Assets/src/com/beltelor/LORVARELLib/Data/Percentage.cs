/*
 * Percentage wraps a fraction as a float and prints it scaled by 100, so 0.25 prints as 25%.
 */
namespace com.beltelor.LORVARELLib.Data {
  /// <summary>A fraction from 0 to 1.</summary>
  public struct Percentage {
    public readonly float value;
    public Percentage(float value) { this.value = value; }
    public override string ToString() => $"{value * 100}%";
  }
}
