using System.IO;

using ValleRia.StlAbstraction.Exceptions;

using SHA512CryptoSSP = System.Security.Cryptography.SHA512CryptoServiceProvider;
using HashAlgorithm = System.Security.Cryptography.HashAlgorithm;
using MD5CryptoSSP = System.Security.Cryptography.MD5CryptoServiceProvider;
using SHA1CryptoSSP = System.Security.Cryptography.SHA1CryptoServiceProvider;
using SHA256CryptoSSP = System.Security.Cryptography.SHA256CryptoServiceProvider;
using SHA384CryptoSSP = System.Security.Cryptography.SHA384CryptoServiceProvider;

using HMACMD5 = System.Security.Cryptography.HMACMD5;
using HMACSHA1 = System.Security.Cryptography.HMACSHA1;
using HMACSHA256 = System.Security.Cryptography.HMACSHA256;
using HMACSHA384 = System.Security.Cryptography.HMACSHA384;
using HMACSHA512 = System.Security.Cryptography.HMACSHA512;
using KeyedHashAlgorithm = System.Security.Cryptography.KeyedHashAlgorithm;

namespace ValleRia.StlAbstraction.Crypto
{
    /// <summary>
    /// Standard Crypto Service Provider implementation which uses the default .Net Crypto provider
    /// </summary>
    public class StandardCryptoServiceProvider : ICryptoServiceProvider
    {
        /// <summary>
        /// Computes the MD5 hash of the given stream
        /// </summary>
        /// <param name="_inputStream">the input stream to be hashed</param>
        /// <returns>the computed hash</returns>
        public byte[] MD5ComputeHash(Stream _inputStream)
        {
            // The stream overloads hash from the stream's current position to its end and leave it
            // there. Rewind the stream before reusing it.
            using (HashAlgorithm md5 = new MD5CryptoSSP())
            {
                // An MD5 digest is always 16 bytes, whatever the input length.
                return md5.ComputeHash(_inputStream);
            }
        }
        
        /// <summary>
        /// Computes the MD5 hash of the given stream using the given key
        /// </summary>
        /// <param name="_inputStream">the input stream to be hashed</param>
        /// <param name="_hashKey">the key to be used for seeding the hash</param>
        /// <returns>the computed hash</returns>
        public byte[] MD5ComputeHash(Stream _inputStream, byte[] _hashKey)
        {
            // Keyed overloads compute an HMAC. The same input under a different key gives a
            // different digest, so whoever verifies the result must hold the same key.
            HMACMD5 hashProvider = new HMACMD5();
            // HMAC-MD5 uses a 64-byte block. A key longer than that is hashed down first, and a
            // shorter one is zero-padded.
            hashProvider.Key = _hashKey;

            // Output is 16 bytes, the same as plain MD5, but it is not equal to the unkeyed digest
            // of the same data.
            return hashProvider.ComputeHash(_inputStream);
        }

        /// <summary>
        /// Computes the MD5 hash of the given byte array using the given key
        /// </summary>
        /// <param name="_inputBuffer">the input byte array to be hashed</param>
        /// <param name="_hashKey">the key to be used for seeding the hash</param>
        /// <returns>the computed hash</returns>
        public byte[] MD5ComputeHash(byte[] _inputBuffer, byte[] _hashKey)
        {
            HMACMD5 hashProvider = new HMACMD5();
            hashProvider.Key = _hashKey;

            // The byte-array overload hashes the whole array. There is no offset or length, so
            // slice the buffer beforehand if only part of it should count.
            return hashProvider.ComputeHash(_inputBuffer);
        }
        
        /// <summary>
        /// Computes the SHA1 hash of the given stream
        /// </summary>
        /// <param name="_inputStream">the input stream to be hashed</param>
        /// <returns>the computed hash</returns>
        public byte[] SHA1ComputeHash(Stream _inputStream)
        {
            // A SHA1 digest is 20 bytes.
            using (HashAlgorithm sha1 = new SHA1CryptoSSP())
            {
                return sha1.ComputeHash(_inputStream);
            }
        }

        /// <summary>
        /// Computes the SHA1 hash of the given stream using the given key
        /// </summary>
        /// <param name="_inputStream">the input stream to be hashed</param>
        /// <param name="_hashKey">the key to be used for seeding the hash</param>
        /// <returns>the computed hash</returns>
        public byte[] SHA1ComputeHash(Stream _inputStream, byte[] _hashKey)
        {
            // HMAC-SHA1 also uses a 64-byte block and gives a 20-byte result.
            HMACSHA1 hashProvider = new HMACSHA1();
            hashProvider.Key = _hashKey;

            return hashProvider.ComputeHash(_inputStream);
        }

        /// <summary>
        /// Computes the SHA1 hash of the given byte array using the given key
        /// </summary>
        /// <param name="_inputBuffer">the input byte array to be hashed</param>
        /// <param name="_hashKey">the key to be used for seeding the hash</param>
        /// <returns>the computed hash</returns>
        public byte[] SHA1ComputeHash(byte[] _inputBuffer, byte[] _hashKey)
        {
            HMACSHA1 hashProvider = new HMACSHA1();
            hashProvider.Key = _hashKey;

            return hashProvider.ComputeHash(_inputBuffer);
        }

        /// <summary>
        /// Computes the SHA256 hash of the given stream
        /// </summary>
        /// <param name="_inputStream">the input stream to be hashed</param>
        /// <returns>the computed hash</returns>
        public byte[] SHA256ComputeHash(Stream _inputStream)
        {
            // A SHA256 digest is 32 bytes.
            using (HashAlgorithm sha256 = new SHA256CryptoSSP())
            {
                return sha256.ComputeHash(_inputStream);
            }
        }


        /// <summary>
        /// Computes the SHA256 hash of the given stream using the given key
        /// </summary>
        /// <param name="_inputStream">the input stream to be hashed</param>
        /// <param name="_hashKey">the key to be used for seeding the hash</param>
        /// <returns>the computed hash</returns>
        public byte[] SHA256ComputeHash(Stream _inputStream, byte[] _hashKey)
        {
            // HMAC-SHA256 uses a 64-byte block and gives a 32-byte result. A 100-byte key is first
            // hashed to 32 bytes.
            HMACSHA256 hashProvider = new HMACSHA256();
            hashProvider.Key = _hashKey;

            return hashProvider.ComputeHash(_inputStream);
        }

        /// <summary>
        /// Computes the SHA256 hash of the given byte array using the given key
        /// </summary>
        /// <param name="_inputBuffer">the input byte array to be hashed</param>
        /// <param name="_hashKey">the key to be used for seeding the hash</param>
        /// <returns>the computed hash</returns>
        public byte[] SHA256ComputeHash(byte[] _inputBuffer, byte[] _hashKey)
        {
            HMACSHA256 hashProvider = new HMACSHA256();
            hashProvider.Key = _hashKey;

            return hashProvider.ComputeHash(_inputBuffer);
        }
        
        /// <summary>
        /// Computes the SHA384 hash of the given stream
        /// </summary>
        /// <param name="_inputStream">the input stream to be hashed</param>
        /// <returns>the computed hash</returns>
        public byte[] SHA384ComputeHash(Stream _inputStream)
        {
            // A SHA384 digest is 48 bytes.
            using (HashAlgorithm sha384 = new SHA384CryptoSSP())
            {
                return sha384.ComputeHash(_inputStream);
            }
        }

        /// <summary>
        /// Computes the SHA384 hash of the given stream using the given key
        /// </summary>
        /// <param name="_inputStream">the input stream to be hashed</param>
        /// <param name="_hashKey">the key to be used for seeding the hash</param>
        /// <returns>the computed hash</returns>
        public byte[] SHA384ComputeHash(Stream _inputStream, byte[] _hashKey)
        {
            // HMAC-SHA384 uses a 128-byte block, twice that of the SHA1/SHA256 variants. Keys up
            // to 128 bytes are used as given.
            HMACSHA384 hashProvider = new HMACSHA384();
            hashProvider.Key = _hashKey;

            // The result is 48 bytes, independent of the key length.
            return hashProvider.ComputeHash(_inputStream);
        }

        /// <summary>
        /// Computes the SHA384 hash of the given byte array using the given key
        /// </summary>
        /// <param name="_inputBuffer">the input byte array to be hashed</param>
        /// <param name="_hashKey">the key to be used for seeding the hash</param>
        /// <returns>the computed hash</returns>
        public byte[] SHA384ComputeHash(byte[] _inputBuffer, byte[] _hashKey)
        {
            HMACSHA384 hashProvider = new HMACSHA384();
            hashProvider.Key = _hashKey;

            return hashProvider.ComputeHash(_inputBuffer);
        }

        /// <summary>
        /// Computes the SHA512 hash of the given stream
        /// </summary>
        /// <param name="_inputStream">the input stream to be hashed</param>
        /// <returns>the computed hash</returns>
        public byte[] SHA512ComputeHash(Stream _inputStream)
        {
            // A SHA512 digest is 64 bytes.
            using (HashAlgorithm sha512 = new SHA512CryptoSSP())
            {
                return sha512.ComputeHash(_inputStream);
            }
        }

        /// <summary>
        /// Computes the SHA512 hash of the given stream using the given key
        /// </summary>
        /// <param name="_inputStream">the input stream to be hashed</param>
        /// <param name="_hashKey">the key to be used for seeding the hash</param>
        /// <returns>the computed hash</returns>
        public byte[] SHA512ComputeHash(Stream _inputStream, byte[] _hashKey)
        {
            // HMAC-SHA512 uses a 128-byte block and always yields 64 bytes.
            HMACSHA512 hashProvider = new HMACSHA512();
            hashProvider.Key = _hashKey;

            return hashProvider.ComputeHash(_inputStream);
        }

        /// <summary>
        /// Computes the SHA512 hash of the given byte array using the given key
        /// </summary>
        /// <param name="_inputBuffer">the input byte array to be hashed</param>
        /// <param name="_hashKey">the key to be used for seeding the hash</param>
        /// <returns>the computed hash</returns>
        public byte[] SHA512ComputeHash(byte[] _inputBuffer, byte[] _hashKey)
        {
            HMACSHA512 hashProvider = new HMACSHA512();
            hashProvider.Key = _hashKey;

            return hashProvider.ComputeHash(_inputBuffer);
        }
    }
}
