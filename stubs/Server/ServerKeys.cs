// Stand-in for the game server's key handling (not the real server): its own fixed RSA key pair (the client
// encrypts its random masks with the public half, set on the device as PlayerPrefs RSA_PUBLIC_KEY, see
// PublicKey), the startup key (PlayerPrefs STARTUP), HMAC-SHA1 signatures and the XOR of the key exchange.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Server
{
    public class ServerKeys
    {
        /// <summary>The stand-in's own key pair (made for it; it signs nothing real).</summary>
        private const string KeyPair = "<RSAKeyValue><Modulus>9YsoDu+9RUlLphFxW7SsrZjeYrXgxZO9+MhcIzRryDNtztvFE8u6tANvbr3c1mpm1Mzt7MpVo+xR675PQtGbF8Wy8uPSqTerHL0YHptaWRTNHUuFCd82uO++ImAXgDigbLWWzA7TTl7YuL5aP5JvHYAYoC3sQcc8JsRZA9VBTYM=</Modulus><Exponent>AQAB</Exponent><P>/MRPI0nnFChgGpQB18rnNivxmL6/aU5rEUXtg4jbhHD92hGk9Xter5JRzyGAG2OD1OUTQVn3I+B2+kB9DrLjfw==</P><Q>+K8x08CBUE2MauVIdmY44F1uZF+CSENOG0Pzl9SUEZhedJ12UU4/c+PrAc1kxwemBuCmBG2mfdihYrt8/MIH/Q==</Q><DP>fC3hhz+2c/PGCyitoxt+7eE250jG9vBcr3bAUj+5QN7WB/1lImkCwpTK9kzKCCqiyMPl6tRNE2YibZ2jEsaV9w==</DP><DQ>SOqVoZEAWZtjYLR52r1+T8sVYzjd6nJRpIz4D7y07bPPfkHtP0nCMSjS72RZ+EG13K5h/0pnVt798wUmULZTwQ==</DQ><InverseQ>1tK3yTb3NFfQ8qBkJq7E5YBe1yKlPhQEl23h0jr9HUFDf92tI9iDbBtJUM8yETxN3zdKFM/ICUDnrougKtnE5w==</InverseQ><D>i55Z48xcMhaQRliqvXuJqJhA8535tj7hCaJcCcSX+NmNec8rS6tPeWZuqWiaNu1/lUcFjtwqQDBzEHpBNXxcE9Y7DTuXTo0KNGWcEZnic77Yo7794Jtbs/a6Mtayeh0JitEIs1O7dpL91/vTTFjDlnl8jkG3/AI8eCc8FwHBDok=</D></RSAKeyValue>";

        /// <summary>The startup key that the stand-in uses unless told otherwise.</summary>
        public const string DefaultStartupKey = "penguin-stand-in-startup-key";

        private readonly RSA rsa;

        public ServerKeys(string startupKey)
        {
            this.rsa = RSA.Create();
            this.rsa.FromXmlString(KeyPair);
            this.StartupKey = Encoding.UTF8.GetBytes(startupKey);
            this.StartupKeyText = startupKey;
        }

        /// <summary>The key that signs the calls made before a user has keys (Startup, kcaccount, ...).</summary>
        public byte[] StartupKey { get; private set; }

        public string StartupKeyText { get; private set; }

        /// <summary>The public key in the XML form that the client's RSA reads (PlayerPrefs RSA_PUBLIC_KEY).</summary>
        public static string PublicKey
        {
            get
            {
                using (var rsa = RSA.Create())
                {
                    rsa.FromXmlString(KeyPair);
                    return rsa.ToXmlString(false);
                }
            }
        }

        /// <summary>The client's 32 random bytes from a mask (base64 of RSA-OAEP).</summary>
        public byte[] OpenMask(string mask)
        {
            return this.rsa.Decrypt(Convert.FromBase64String(mask), RSAEncryptionPadding.OaepSHA1);
        }

        /// <summary>A new 32-byte key, and the base64 text that gives it to the client holding <paramref name="clientRandom"/>.</summary>
        public static byte[] NewKey(byte[] clientRandom, out string forClient)
        {
            var key = RandomNumberGenerator.GetBytes(32);
            forClient = Convert.ToBase64String(Xor(key, clientRandom));
            return key;
        }

        public static string Sign(byte[] key, string requestPath, byte[] body)
        {
            var path = Encoding.UTF8.GetBytes(requestPath + " ");
            var message = new byte[path.Length + body.Length];
            Array.Copy(path, message, path.Length);
            Array.Copy(body, 0, message, path.Length, body.Length);
            using (var hmac = new HMACSHA1(key))
            {
                return Convert.ToHexString(hmac.ComputeHash(message)).ToLowerInvariant();
            }
        }

        /// <summary>Opens a value the client sealed with DMCryptography.SessionEncrypt (AES-256-CBC, IV first).</summary>
        public static byte[] SessionDecrypt(byte[] sessionKey, string base64)
        {
            var sealedBytes = Convert.FromBase64String(base64);
            using (var aes = Aes.Create())
            {
                aes.Key = sessionKey;
                var iv = new byte[16];
                Array.Copy(sealedBytes, iv, 16);
                aes.IV = iv;
                return aes.CreateDecryptor().TransformFinalBlock(sealedBytes, 16, sealedBytes.Length - 16);
            }
        }

        private static byte[] Xor(byte[] l, byte[] r)
        {
            var ret = new byte[l.Length];
            for (var i = 0; i < l.Length; i++)
            {
                ret[i] = (byte)(l[i] ^ r[i]);
            }
            return ret;
        }
    }
}
