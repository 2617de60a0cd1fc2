/*
 * An Exception subclass that takes only a message.
 */
using System;

namespace com.beltelor.LORVARELLib {
  public class IllegalStateException : Exception {
    public IllegalStateException(string message) : base(message) { }
  }
}
