/*
 * Declares a geocoder that exposes the Android country code as a Future of an optional string, so
 * the code can be absent even after the Future completes.
 */
namespace com.beltelor.ObroVia.Services;
using UnityEngine;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;

// @formatter:off
public interface ITLPGeocoder {
  Future<Option<string>> androidCountryCode { get; }
}
