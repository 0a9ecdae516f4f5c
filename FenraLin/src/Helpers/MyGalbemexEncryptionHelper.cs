using System;
using System.Security.Cryptography;
using System.Text;
using NaCl;

namespace FenraLin.Helpers
{
    /// <summary>
    /// Opens the sign-in QR code: a public-key box (Curve25519, XSalsa20, Poly1305) from the
    /// company's service to the app. The payload is base64 of the 24-byte nonce followed by the
    /// box; the keys are base64 too. A payload that does not open throws.
    /// </summary>
    public class MyGalbemexEncryptionHelper
    {
        private readonly byte[] _publicKey;
        private readonly byte[] _secretKey;

        public MyGalbemexEncryptionHelper(string publicKey, string secretKey)
        {
            _publicKey = Convert.FromBase64String(publicKey);
            _secretKey = Convert.FromBase64String(secretKey);
        }

        public string Decrypt(string payload)
        {
            var data = Convert.FromBase64String(payload);
            var nonce = data.AsSpan(0, XSalsa20Poly1305.NonceLength);
            var box = data.AsSpan(XSalsa20Poly1305.NonceLength);
            var message = new byte[box.Length - XSalsa20Poly1305.TagLength];
            using (var cipher = new Curve25519XSalsa20Poly1305(_secretKey, _publicKey))
            {
                if (!cipher.TryDecrypt(message, box, nonce))
                {
                    throw new CryptographicException("The QR code does not open with this app's keys.");
                }
            }
            return Encoding.UTF8.GetString(message);
        }
    }
}
