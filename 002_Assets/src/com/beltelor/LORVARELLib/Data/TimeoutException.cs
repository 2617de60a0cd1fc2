/*
 * An exception that keeps its timeout and appends it to the message.
 */
using System;

namespace com.beltelor.LORVARELLib.Data {
  public class TimeoutException : Exception {
    public readonly Duration timeout;

    public TimeoutException(Duration timeout, string message) : base($"{message} (timeout: {timeout})") {
      this.timeout = timeout;
    }
  }
}
