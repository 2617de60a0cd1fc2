/*
 * Lists the seven error kinds an ad request can report.
 */
namespace com.beltelor.ObroVia.AdNetworks;

public enum AppNextAdError {
  CONNECTION_ERROR,
  SLOW_CONNECTION,
  AD_NOT_READY,
  NO_ADS,
  INTERNAL_ERROR,
  NO_MARKET,
  TIMEOUT
}
