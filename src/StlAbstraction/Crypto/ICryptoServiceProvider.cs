/*
 * Declares MD5, SHA-1, SHA-256, SHA-384 and SHA-512 hashing, each in three forms: an unkeyed hash
 * of a stream, and keyed hashes of a stream or of a byte array.
 */
using System.IO;

namespace ValleRia.StlAbstraction.Crypto
{
    /// <summary>
    /// Hash operations. The keyed overloads compute an HMAC with the given key.
    /// </summary>
    public interface ICryptoServiceProvider
    {
        byte[] MD5ComputeHash(Stream _inputStream);
        byte[] MD5ComputeHash(Stream _inputStream, byte[] _hashKey);
        /// <summary>
        /// Byte arrays are accepted only with a key; to hash a buffer without one, wrap it in a
        /// stream such as a MemoryStream.
        /// </summary>
        byte[] MD5ComputeHash(byte[] _inputBuffer, byte[] _hashKey);

        byte[] SHA1ComputeHash(Stream _inputStream);
        byte[] SHA1ComputeHash(Stream _inputStream, byte[] _hashKey);
        byte[] SHA1ComputeHash(byte[] _inputBuffer, byte[] _hashKey);

        byte[] SHA256ComputeHash(Stream _inputStream);
        byte[] SHA256ComputeHash(Stream _inputStream, byte[] _hashKey);
        byte[] SHA256ComputeHash(byte[] _inputBuffer, byte[] _hashKey);

        byte[] SHA384ComputeHash(Stream _inputStream);
        byte[] SHA384ComputeHash(Stream _inputStream, byte[] _hashKey);
        byte[] SHA384ComputeHash(byte[] _inputBuffer, byte[] _hashKey);

        byte[] SHA512ComputeHash(Stream _inputStream);
        byte[] SHA512ComputeHash(Stream _inputStream, byte[] _hashKey);
        byte[] SHA512ComputeHash(byte[] _inputBuffer, byte[] _hashKey);
    }
}
