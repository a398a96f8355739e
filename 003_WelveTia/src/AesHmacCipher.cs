/*
 * Encrypts packets with AES in CBC mode and PKCS7 padding, then seals them with an HMAC in
 * encrypt-then-MAC order. Encrypt emits a fresh random IV, the ciphertext and a digest computed
 * over IV and ciphertext and, when framing is allowed, an optional caller-supplied frame plus its
 * length; the frame itself is not stored in the output. Decrypt recomputes that digest over
 * everything before the trailing digest and rejects a mismatch before decrypting anything. Both
 * sides need the same keys, framing flag and HMAC choice, since the digest length follows
 * CreateHmac.
 */
#nullable enable

using System;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

internal sealed class AesHmacCipher
{
    public static readonly Func<Aes> aesFactory = Aes.Create;
    public static readonly Func<SHA256> sha256Factory = SHA256.Create;
    public static readonly Func<SHA512> sha512Factory = SHA512.Create;

    private readonly byte[] encryptionKey;
    private readonly byte[] integrityKey;
    private readonly bool allowFraming;
    private readonly bool enableLengthPrefixOnIV;

    public AesHmacCipher(byte[] encryptionKey, byte[] integrityKey, bool allowFraming = true, bool enableLengthPrefixOnIV = false)
    {
        ArgumentGuard.ValidateNotNull(encryptionKey, nameof(encryptionKey), false);
        ArgumentGuard.ValidateNotNull(integrityKey, nameof(integrityKey), false);
        this.encryptionKey = encryptionKey;
        this.integrityKey = integrityKey;
        this.allowFraming = allowFraming;
        this.enableLengthPrefixOnIV = enableLengthPrefixOnIV;
        // 16 bytes gives AES-128 and 32 bytes gives AES-256; CreateAes derives KeySize from this
        // length.
        if (this.encryptionKey.Length != 16 && this.encryptionKey.Length != 32) throw new ArgumentException("AES key must be 128 or 256 bits.");
    }

    /// <summary>
    /// The counts are not checked here, so an encryption key count other than 16 or 32 is rejected
    /// only later, by the constructor.
    /// </summary>
    public static void GenerateKeys(out byte[] encryptionKey, out byte[] integrityKey, int encryptionKeyByteCount, int integrityKeyByteCount)
    {
        encryptionKey = new byte[encryptionKeyByteCount];
        integrityKey = new byte[integrityKeyByteCount];
        using var rnd = RandomNumberGenerator.Create();
        rnd.GetBytes(encryptionKey);
        rnd.GetBytes(integrityKey);
    }

    /// <summary>
    /// Inlining and optimization are disabled so the loop is not shortcut; every byte of the
    /// shorter segment is compared without an early return.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    public static bool ConstantTimeEquals(ArraySegment<byte> x, ArraySegment<byte> y)
    {
        // Seeding with the XOR of the lengths makes any length difference nonzero, e.g. 32 ^ 48 =
        // 16, so a prefix never compares equal to a longer segment.
        var diff = x.Count ^ y.Count;

        for (var i = 0; i < x.Count && i < y.Count; ++i)
        {
            diff |= y.Array[y.Offset + i] ^ x.Array[x.Offset + i];
        }

        return diff == 0;
    }

    public byte[] Encrypt(ArraySegment<byte> packet, ArraySegment<byte>? frame)
    {
        ArgumentGuard.ValidateNotNull(packet, nameof(packet), false);
        if (frame != null && !allowFraming) throw new InvalidOperationException("Framing is not allowed, but a frame is provided.");
        byte[] buffer;
        ArraySegment<byte> msb;
        using (var ms = new MemoryStream())
        {
            using var aes = CreateAes();
            buffer = new byte[aes.BlockSize / 8];
            using (var rnd = RandomNumberGenerator.Create()) rnd.GetBytes(buffer);
            aes.IV = buffer;
            // The CryptoStream must be disposed before the buffer is read, because disposal writes
            // the final padded block; a 20-byte packet becomes 32 bytes of ciphertext.
            using (var encrypt = aes.CreateEncryptor())
            {
                using var cs = new CryptoStream(ms, encrypt, CryptoStreamMode.Write);
                cs.Write(packet.Array, packet.Offset, packet.Count);
            }
            if (!ms.TryGetBuffer(out msb)) throw new InvalidOperationException();
        }
        using (var hmac = CreateHmac())
        {
            hmac.TransformBlock(buffer, 0, buffer.Length, buffer, 0);
            hmac.TransformBlock(msb.Array, msb.Offset, msb.Count, msb.Array, msb.Offset);
            // Frame hashing follows the instance flag, not whether a frame was passed, so with
            // framing allowed a null frame still adds its -1 length marker.
            if (allowFraming) HashFrame(frame, hmac);
            hmac.TransformFinalBlock(Array.Empty<byte>(), 0, 0);
            var digest = hmac.Hash;
            // Layout is IV, ciphertext, digest: for a 20-byte packet with HMAC-SHA256 that is 16 +
            // 32 + 32 = 80 bytes.
            var sealedBuffer = new byte[buffer.Length + msb.Count + digest.Length];
            Array.Copy(buffer, sealedBuffer, buffer.Length);
            Array.Copy(msb.Array, msb.Offset, sealedBuffer, buffer.Length, msb.Count);
            Array.Copy(digest, 0, sealedBuffer, buffer.Length + msb.Count, digest.Length);
            return sealedBuffer;
        }
    }

    public ArraySegment<byte> Decrypt(ArraySegment<byte> sealedBuffer, ArraySegment<byte>? frame)
    {
        if (frame != null && !allowFraming) throw new InvalidOperationException("Framing is not allowed, but a frame is provided.");
        int digestByteCount;
        using (var hmac = CreateHmac())
        {
            digestByteCount = hmac.HashSize / 8;
            if (sealedBuffer.Count < digestByteCount) throw new CryptographicException("Too short packet was given.");
            var digestInBuffer = new ArraySegment<byte>(sealedBuffer.Array, sealedBuffer.Offset + sealedBuffer.Count - digestByteCount, digestByteCount);
            // IV and ciphertext are hashed together in one block, matching the two blocks Encrypt
            // fed in.
            hmac.TransformBlock(sealedBuffer.Array, sealedBuffer.Offset, sealedBuffer.Count - digestInBuffer.Count, sealedBuffer.Array, sealedBuffer.Offset);
            if (allowFraming) HashFrame(frame, hmac);
            hmac.TransformFinalBlock(Array.Empty<byte>(), 0, 0);
            var digest = hmac.Hash;
            // The digest is checked before decryption, so altered input or a wrong key fails here
            // with CryptographicException.
            if (!ConstantTimeEquals(digestInBuffer, new ArraySegment<byte>(digest))) throw new CryptographicException("Could not compare with the computed digest.");
        }
        ArraySegment<byte> msb;
        using (var ms = new MemoryStream())
        {
            using (var aes = CreateAes())
            {
                var ivSize = aes.BlockSize / 8;
                if (sealedBuffer.Count < digestByteCount + ivSize) throw new CryptographicException("Too short packet was given.");
                var iv = new ArraySegment<byte>(sealedBuffer.Array, sealedBuffer.Offset, ivSize);
                var encrypted = new ArraySegment<byte>(sealedBuffer.Array, sealedBuffer.Offset + ivSize, sealedBuffer.Count - (ivSize + digestByteCount));
                // The IV is copied because the IV property takes a whole array, while the segment
                // may sit inside a larger one.
                var ivCopy = new byte[iv.Count];
                Array.Copy(iv.Array, iv.Offset, ivCopy, 0, ivCopy.Length);
                aes.IV = ivCopy;
                using var decrypt = aes.CreateDecryptor();
                using var cs = new CryptoStream(ms, decrypt, CryptoStreamMode.Write);
                cs.Write(encrypted.Array, encrypted.Offset, encrypted.Count);
            }
            if (!ms.TryGetBuffer(out msb)) throw new InvalidOperationException();
        }
        // The segment views the MemoryStream's internal buffer; its Count is the plaintext length,
        // but the underlying array may be longer.
        return msb;
    }

    private static void HashFrame(ArraySegment<byte>? frame, HashAlgorithm hmac)
    {
        if (frame.HasValue && frame.Value.Array == null) throw new ArgumentException("Array shall not be a null in a frame.");
        if (frame.HasValue) hmac.TransformBlock(frame.Value.Array, frame.Value.Offset, frame.Value.Count, frame.Value.Array, frame.Value.Offset);
        // The frame length is appended as 8 bytes in network order, so an empty frame (eight zero
        // bytes) and a missing frame (-1, eight 0xFF bytes) hash differently; a 5-byte frame adds
        // 00 00 00 00 00 00 00 05.
        var buffer = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(frame != null ? (long)frame.GetValueOrDefault().Count : -1L));
        hmac.TransformBlock(buffer, 0, buffer.Length, buffer, 0);
    }

    private SymmetricAlgorithm CreateAes()
    {
#pragma warning disable CA5358 // Review cipher mode usage with cryptography experts
        var aes = AesHmacCipher.aesFactory();
        aes.KeySize = encryptionKey.Length * 8;
        aes.Key = encryptionKey;
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        return aes;
#pragma warning restore CA5358 // Review cipher mode usage with cryptography experts
    }

    private HashAlgorithm CreateHmac()
    {
        // An integrity key longer than 32 bytes selects HMAC-SHA384 with a 48-byte digest, unless
        // enableLengthPrefixOnIV is set; every other case uses HMAC-SHA256 with 32 bytes.
        return integrityKey.Length > 32 && !enableLengthPrefixOnIV
            ? new HMACSHA384(integrityKey)
            : new HMACSHA256(integrityKey);
    }
}
