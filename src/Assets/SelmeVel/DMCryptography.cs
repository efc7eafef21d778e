using System;
using System.IO;
using System.Security.Cryptography;

namespace SelmeVel
{
    /// <summary>
    /// 通信の暗号処理: 乱数、サーバ公開鍵での暗号化 (RSA-OAEP)、署名 (HMAC-SHA1)、セッション鍵での暗号化.
    /// </summary>
    public static class DMCryptography
    {
        public static byte[] RandomBytes(int length)
        {
            var bytes = new byte[length];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            return bytes;
        }

        /// <summary>
        /// サーバの公開鍵で暗号化する. 鍵は DebugServerConfig の設定があればそれ、なければ Config.RsaPublicKey.
        /// </summary>
        public static byte[] PublicEncrypt(byte[] data)
        {
            using (var rsa = RSA.Create())
            {
                rsa.FromXmlString(DebugServerConfig.RsaPublicKey ?? Config.RsaPublicKey);
                return rsa.Encrypt(data, Config.UseRsaOaepPadding ? RSAEncryptionPadding.OaepSHA1 : RSAEncryptionPadding.Pkcs1);
            }
        }

        public static byte[] HmacSha1(byte[] data, byte[] key)
        {
            using (var hmac = new HMACSHA1(key))
            {
                return hmac.ComputeHash(data);
            }
        }

        /// <summary>
        /// セッション鍵 (32バイト) で AES-256-CBC 暗号化する. 戻り値は IV (16バイト) + 暗号文.
        /// </summary>
        public static byte[] SessionEncrypt(byte[] data)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = DMHttpApi.CopySessionKey(32);
                aes.IV = RandomBytes(16);
                using (var stream = new MemoryStream())
                {
                    stream.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        crypto.Write(data, 0, data.Length);
                    }
                    return stream.ToArray();
                }
            }
        }
    }
}
