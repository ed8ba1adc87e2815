/*
 * Unit tests for Crypt. Each test creates its own Crypt from a secret string and shares no state
 * with the others. The tests check that text survives an encrypt-decrypt round trip through both
 * the Base64-string path and the byte-array path. They also check that encrypting the same text
 * twice gives different ciphertext that still decrypts, that null and empty arguments throw
 * distinct exception types, and that a different secret does not recover the text.
 */
using System;
using System.Security.Cryptography;
using Xunit;

namespace LanraZo.Util.Tests
{
  public class CryptTests
  {
    [Fact]
    public void EncryptsAndDecryptsBack()
    {
      Crypt crypt = new Crypt("s3cret");
      Assert.Equal("Hello, world", crypt.DecryptFromBase64(crypt.EncryptToBase64("Hello, world")));
      Assert.Equal("Hello, bytes", crypt.Decrypt(crypt.Encrypt("Hello, bytes")));
      // Non-ASCII characters must come back unchanged, so the text-to-byte conversion has to
      // handle them in both directions.
      Assert.Equal("Grüße, café", crypt.DecryptFromBase64(crypt.EncryptToBase64("Grüße, café")));
    }

    [Fact]
    public void TwoEncryptionsDifferAndBothDecrypt_PastOneBlock()
    {
      Crypt crypt = new Crypt("s3cret");
      // 70 characters plus the ASCII suffix make 102 bytes, more than one 64-byte block, so the
      // round trip covers data that spans blocks.
      string text = new string('x', 70) + " and more than one 64-byte block";
      string first = crypt.EncryptToBase64(text);
      string second = crypt.EncryptToBase64(text);
      // Equal input must still give different ciphertexts on each call.
      Assert.NotEqual(first, second);
      Assert.Equal(text, crypt.DecryptFromBase64(first));
      // A fresh instance with the same secret decrypts it, so nothing kept by the encrypting
      // instance is needed to decrypt.
      Assert.Equal(text, new Crypt("s3cret").DecryptFromBase64(second));
    }

    [Fact]
    public void NullOrEmptyArgumentsThrow()
    {
      Assert.Throws<ArgumentNullException>(() => new Crypt(null));
      // xUnit's Assert.Throws demands the exact type, and ArgumentNullException derives from
      // ArgumentException, so these pairs prove that null and empty input are told apart.
      Assert.Throws<ArgumentException>(() => new Crypt(""));
      Crypt crypt = new Crypt("s3cret");
      Assert.Throws<ArgumentNullException>(() => crypt.EncryptToBase64(null));
      Assert.Throws<ArgumentException>(() => crypt.Encrypt(""));
      Assert.Throws<ArgumentNullException>(() => crypt.DecryptFromBase64(null));
      Assert.Throws<ArgumentException>(() => crypt.DecryptFromBase64(""));
      Assert.Throws<ArgumentNullException>(() => crypt.Decrypt(null));
      Assert.Throws<ArgumentException>(() => crypt.Decrypt(new byte[0]));
    }

    [Fact]
    public void AnotherSecretDoesNotGiveTheTextBack()
    {
      string cipher = new Crypt("s3cret").EncryptToBase64("Hello, world");
      string back = null;
      // With another secret, decryption may either throw or return other text; the test accepts
      // both outcomes, and back stays null when it throws.
      try
      {
        back = new Crypt("other").DecryptFromBase64(cipher);
      }
      catch (CryptographicException)
      {
      }
      Assert.NotEqual("Hello, world", back);
    }
  }
}
