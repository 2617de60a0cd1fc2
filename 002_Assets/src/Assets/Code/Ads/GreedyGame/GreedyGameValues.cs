/*
 * Holds GreedyGame ids set in the inspector and exposes them as typed values. Single ids become
 * Options that are None for an empty string. Id arrays are converted to immutable arrays of native
 * unit ids on every read.
 */
using System;
using System.Collections.Immutable;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Ads.GreedyGame {
  [Serializable]
  public class GreedyGameValues {
    [SerializeField] string _gameId;
    [SerializeField] string _floatUnitId;
    [SerializeField] string _mainLogoNativeUnitId;
    /// <summary>
    /// These default to empty arrays, so an asset without these fields yields empty immutable
    /// arrays rather than null.
    /// </summary>
    [SerializeField] string[] _billboardNativeUnitIds = new string[0];
    [SerializeField] string[] _coinNativeUnitIds = new string[0];

    static Option<Id> toOption<Id>(string id, Fn<string, Id> f)
      => id.nonEmptyOpt(true).map(f);

    public string gameId => _gameId;
    public Option<GreedyGameFloatUnitId> floatUnitId
      => toOption(_floatUnitId, GreedyGameFloatUnitId.a);
    public Option<GreedyGameNativeUnitId> mainLogoUnitId
      => toOption(_mainLogoNativeUnitId, GreedyGameNativeUnitId.a);
    public ImmutableArray<GreedyGameNativeUnitId> billboardNativeUnitIds =>
      _billboardNativeUnitIds.toImmutable(GreedyGameNativeUnitId.a);
    public ImmutableArray<GreedyGameNativeUnitId> coinNativeUnitIds =>
      _coinNativeUnitIds.toImmutable(GreedyGameNativeUnitId.a);

    /// <summary>
    /// Prints the converted properties rather than the raw fields, except for gameId, so an unset
    /// float unit id appears in its Option's empty form.
    /// </summary>
    public override string ToString() =>
      $"{nameof(GreedyGameValues)}["
      + $"{nameof(_gameId)}: {_gameId}, "
      + $"{nameof(floatUnitId)}: {floatUnitId}, "
      + $"{nameof(mainLogoUnitId)}: {mainLogoUnitId}, "
      + $"{nameof(billboardNativeUnitIds)}: {billboardNativeUnitIds.mkStringEnum()}, "
      + $"{nameof(coinNativeUnitIds)}: {coinNativeUnitIds.mkStringEnum()}"
      + "]";
  }
}
