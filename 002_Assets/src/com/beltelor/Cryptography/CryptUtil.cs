using System.Security.Cryptography;

namespace com.beltelor.Cryptography {
  public static class CryptUtil {
    /// <summary>
    /// Checks an RSA-2048 signature (PKCS#1 v1.5 over SHA-1, as the store's licensing server signs)
    /// of data against a public key in X.509 SubjectPublicKeyInfo DER form. A key that can't be read
    /// or isn't 2048 bits long verifies nothing.
    /// </summary>
    public static bool VerifySignature_2048_Bit_PKCS1_v1_5(byte[] data, byte[] signature, byte[] publicKey) {
      try {
        using (var rsa = RSA.Create()) {
          rsa.ImportSubjectPublicKeyInfo(publicKey, out _);
          return rsa.KeySize == 2048 &&
            rsa.VerifyData(data, signature, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
        }
      } catch (CryptographicException) {
        return false;
      }
    }
  }
}
