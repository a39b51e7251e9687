/*
 * Checks JTXUtilities encryption in both directions. Text encrypted with a password must differ
 * from the input and decrypt back with the same password. The byte overload must round-trip under
 * a given 32-byte key and 16-byte IV.
 */
using System.Security.Cryptography;
using System.Text;
using ESRI.ArcGIS.JTX.CommonUtilities;
using Xunit;

namespace ESRI.ArcGIS.JTX.CommonUtilities.Tests
{
    public class EncryptionTests
    {
        [Fact]
        public void TextComesBackWithThePassword()
        {
            string strCipher = JTXUtilities.Encrypt("sde password: Über", "s3cret");
            Assert.NotEqual("sde password: Über", strCipher);
            Assert.Equal("sde password: Über", JTXUtilities.Decrypt(strCipher, "s3cret"));

            byte[] pKey = new byte[32];
            byte[] pIV = new byte[16];
            pKey[0] = 7;
            byte[] pClear = Encoding.UTF8.GetBytes("bytes");
            Assert.Equal(pClear, JTXUtilities.Decrypt(JTXUtilities.Encrypt(pClear, pKey, pIV), pKey, pIV));
        }

        [Fact]
        public void WrongPasswordFails()
        {
            string strCipher = JTXUtilities.Encrypt("sde password", "s3cret");
            // ThrowsAny accepts any CryptographicException subtype, so a wrong password only has
            // to fail cryptographically.
            Assert.ThrowsAny<CryptographicException>(() => JTXUtilities.Decrypt(strCipher, "guess"));
        }
    }
}
