/*
 * Declares one operation, redeemCode, which takes the code as a string.
 */
namespace com.beltelor.ObroVia {
  public interface BatchOps {
    void redeemCode(string code);
  }
}
