/*
 * Game-type data that adds a required currency module and an optional voice-over sound module.
 * allIAPs extends the base purchase list with one coin purchase for each entry in
 * currencyModule.buyCoins, in list order.
 */
using System.Collections.Generic;
using Assets.Code.Currency;
using Assets.Code.Sounds;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.ObroVia.Purchases;
using UnityEngine;
using UnityEngine.Serialization;
using AdvancedInspector;
using JetBrains.Annotations;

namespace Assets.Code.GameType {
  public class DataForGameTypeFKR : DataForGameType {
    [SerializeField, FormerlySerializedAs("currencyModule"), NotNull] CurrencyModule _currencyModule;
    [Group("Optional"), SerializeField] SoundModule _voiceOver;

    public CurrencyModule currencyModule => _currencyModule;
    public Option<SoundModule> voiceOver => _voiceOver.opt();

    public override IEnumerable<UnvalidatedIAP> allIAPs() {
      var a = base.allIAPs();
      for (var i = 0; i < currencyModule.buyCoins.Count; i++) {
        var buyCoin = currencyModule.buyCoins[i];
        // Ids are numbered from 1 and use DataForGameTypeAdvanced's name as the prefix, so index 0
        // gives "DataForGameTypeAdvanced.buyCoin1".
        a = a.Concat(new UnvalidatedIAP($"{nameof(DataForGameTypeAdvanced)}.{nameof(buyCoin)}{i+1}", buyCoin));
      }
      return a;
    }
  }
}
