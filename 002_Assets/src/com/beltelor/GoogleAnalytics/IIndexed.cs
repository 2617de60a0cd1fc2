/*
 * Declares a read-only unsigned index for items that carry one.
 */
using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;

namespace com.beltelor.GoogleAnalytics {
  public interface IIndexed {
    uint index { get; }
  }
}
