using System.Security.Cryptography;
using System.Text;

namespace Telvonex.RadarTracker.Util
{
    public static class StringProtector
    {
        /// <summary>
        /// The salt is passed as DPAPI optional entropy; data must be unprotected with exactly the
        /// same bytes.
        /// </summary>
        private static readonly byte[] Salt = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        /// <summary>
        /// Protects <paramref name="unprotectedText"/> for use on this local machine. Only the current local machine can unprotect the data.
        /// </summary>
        /// <param name="unprotectedText">Unprotected input string which will be protected.</param>
        /// <returns>Protected version of <paramref name="unprotectedText"/>.</returns>
        public static byte[] Protect(string unprotectedText)
        {
            if (unprotectedText == null) return null;

            // LocalMachine scope lets any account on this machine unprotect the data, but it
            // cannot be unprotected on another machine.
            return ProtectedData.Protect(Encoding.Unicode.GetBytes(unprotectedText), Salt, DataProtectionScope.LocalMachine);
        }
        
        /// <summary>
        /// Unprotects <paramref name="protectedBytes"/> which was protected with <see cref="Protect(string)"/>.
        /// </summary>
        /// <param name="protectedBytes">Byte array to unprotect.</param>
        /// <returns>Unprotected text. If input is <c>null</c>, <c>null</c> is returned.</returns>
        public static string Unprotect(byte[] protectedBytes)
        {
            if (protectedBytes == null) return null;

            // Throws CryptographicException if the bytes were protected on another machine or with
            // other entropy.
            var bytes = ProtectedData.Unprotect(protectedBytes, Salt, DataProtectionScope.LocalMachine);

            // Must use the same Unicode encoding as Protect, or the text will not round-trip.
            return Encoding.Unicode.GetString(bytes);
        }
    }
}
