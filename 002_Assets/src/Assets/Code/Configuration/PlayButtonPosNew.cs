/*
 * Holds right and top offsets and a scale for a play button, each parsed as a float from the
 * config key of the same name.
 */
using com.beltelor.LORVARELLib.Configuration;

namespace Assets.Code.Configuration {
  public struct PlayButtonPosNew {
    public readonly float right;
    public readonly float top;
    public readonly float scale;

    public PlayButtonPosNew(float right, float top, float scale) {
      this.right = right;
      this.top = top;
      this.scale = scale;
    }

    public static readonly Config.Parser<PlayButtonPosNew> parser = Config.configParser.flatMapTry((_, cfg) =>
      new PlayButtonPosNew(cfg.getFloat("right"), cfg.getFloat("top"), cfg.getFloat("scale"))
    );

    public override string ToString() {
      return $"{nameof(PlayButtonPosNew)}[" +
             $"{nameof(right)}: {right}, " +
             $"{nameof(top)}: {top}, " +
             $"{nameof(scale)}: {scale}, " +
             "]";
    }
  }
}
