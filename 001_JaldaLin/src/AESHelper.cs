using System;
using System.Security.Cryptography;

namespace JaldaLin
{
    /// <summary>
    /// Decrypts the legacy firmware files block by block (AES, ECB, no padding). The files' key is
    /// not in this tree and none is made up: creating the helper reports that, so loading a legacy
    /// firmware file fails with that error instead of decrypting it.
    /// </summary>
    public class AESHelper : IDisposable
    {
        private readonly Aes _aes;

        public AESHelper()
        {
            throw new CryptographicException("The legacy firmware key is not part of this build.");
        }

        public byte[] Decrypt(byte[] data)
        {
            return _aes.DecryptEcb(data, PaddingMode.None);
        }

        public void Dispose()
        {
            _aes?.Dispose();
        }
    }
}
