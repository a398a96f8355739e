/*
 * Encrypts data with AES in CBC mode, PKCS7 padding and a fresh random IV, then authenticates the
 * IV, the ciphertext and, when authenticated encryption is on, the associated data and its length,
 * using HMAC-SHA256 or HMAC-SHA384. Encrypt returns IV || ciphertext || tag. Decrypt recomputes
 * the tag over the same bytes in the same order and compares it in constant time before it
 * decrypts anything. The static constructor runs once per process and picks the AES, SHA-256 and
 * SHA-512 factories. For each hash it tries a probe and falls back to the standard Create method
 * when the probe throws.
 */
#nullable disable
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;

internal sealed partial class AesHmacCipher
{
	public static readonly Func<Aes> CreateAes;

	public static readonly Func<SHA256> CreateSha256;

	public static readonly Func<SHA512> CreateSha512;

	/// <summary>
	/// Stored by reference without copying, so changing the caller's array afterwards changes the
	/// key this instance uses.
	/// </summary>
	private readonly byte[] encryptionKey;

	/// <summary>
	/// Its length picks the HMAC variant in CreateHmac, and with it the tag length.
	/// </summary>
	private readonly byte[] authenticationKey;

	/// <summary>
	/// When false, associated data is refused and neither the associated data nor its length enters
	/// the MAC.
	/// </summary>
	private readonly bool authenticatedEncryption;

	/// <summary>
	/// Makes CreateHmac use HMAC-SHA256 even for an authentication key longer than 32 bytes.
	/// </summary>
	private readonly bool forceHmacSha256;

	static AesHmacCipher()
	{
		CreateAes = CryptoProviders.Instance.CreateAesProvider;
        // Hashing 16 zero bytes with SHA256Cng is a probe. If construction or hashing throws, the
        // empty catch leaves CreateSha256 null, and the check below falls back to SHA256.Create.
        try
        {
            SHA256Cng sha256Cng = new SHA256Cng();
            try
            {
                sha256Cng.ComputeHash(new byte[16]);
            }
            finally
            {
                if (sha256Cng != null)
                {
                    sha256Cng.Dispose();
                }
            }
            // Reached only when the probe above finished without throwing.
            CreateSha256 = CryptoProviders.Instance.CreateSha256Provider;
        }
        catch
        {
        }
		if (CreateSha256 == null)
		{
			CreateSha256 = SHA256.Create;
		}
        try
        {
            // Same probe-and-fallback sequence as for SHA-256, here with SHA512Cng.
            SHA512Cng sha512Cng = new SHA512Cng();
            try
            {
                sha512Cng.ComputeHash(new byte[16]);
            }
            finally
            {
                if (sha512Cng != null)
                {
                    sha512Cng.Dispose();
                }
            }
            CreateSha512 = CryptoProviders.Instance.CreateSha512Provider;
        }
        catch
        {
        }
        if (CreateSha512 == null)
		{
			CreateSha512 = SHA512.Create;
		}
    }

    public AesHmacCipher(byte[] encryptionKey, byte[] authenticationKey, bool authenticatedEncryption = true, bool forceHmacSha256 = false)
	{
		Guard.NotNull(encryptionKey, ResourceStrings2.GetString(-1955393187), false);
		Guard.NotNull(authenticationKey, ResourceStrings2.GetString(-1955393207), false);
		this.encryptionKey = encryptionKey;
		this.authenticationKey = authenticationKey;
		this.authenticatedEncryption = authenticatedEncryption;
		this.forceHmacSha256 = forceHmacSha256;
		// Only 16-byte or 32-byte keys are accepted, which means AES-128 or AES-256. A 24-byte key
		// throws here, although AES itself would accept it.
		if (this.encryptionKey.Length != 16 && this.encryptionKey.Length != 32)
		{
			throw new ArgumentException(ResourceStrings2.GetString(-1955393860));
		}
	}

    /// <summary>
    /// Fills both arrays from one generator instance. A negative length throws while the array is
    /// being created, before any bytes are generated.
    /// </summary>
    public static void GenerateRandomBytes(out byte[] first, out byte[] second, int firstLength, int secondLength)
	{
		first = new byte[firstLength];
		second = new byte[secondLength];
		using RandomNumberGenerator randomNumberGenerator = RandomNumberGenerator.Create();
		randomNumberGenerator.GetBytes(first);
		randomNumberGenerator.GetBytes(second);
	}

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
    public static bool ConstantTimeEquals(ArraySegment<byte> left, ArraySegment<byte> right)
	{
		// The length difference seeds the accumulator, so segments of different lengths never
		// compare equal. The loop runs over the shorter length, ORs every byte XOR into the
		// accumulator and never exits early. Example: two 32-byte tags that differ only in their
		// last byte still do all 32 iterations and return false.
		int difference = left.Count ^ right.Count;
		for (int i = 0; i < left.Count && i < right.Count; i++)
		{
			difference |= right.Array[right.Offset + i] ^ left.Array[left.Offset + i];
		}
		return difference == 0;
	}

    public byte[] Encrypt(ArraySegment<byte> plaintext, ArraySegment<byte>? associatedData)
    {
        Guard.NotNull(plaintext, ResourceStrings2.GetString(-1955393917), false);
        // Associated data is only meaningful when it is MACed, so it is rejected when
        // authenticated encryption is off.
        if (associatedData.HasValue && !authenticatedEncryption)
        {
            throw new InvalidOperationException(ResourceStrings2.GetString(-1955393805));
        }

        byte[] iv;
        using MemoryStream memoryStream = new MemoryStream();
        SymmetricAlgorithm symmetricAlgorithm = CreateSymmetricAlgorithm();
        try
        {
            // For AES the block size is 128 bits, so the IV is 16 bytes.
            iv = new byte[symmetricAlgorithm.BlockSize / 8];
            using (RandomNumberGenerator randomNumberGenerator = RandomNumberGenerator.Create())
            {
                randomNumberGenerator.GetBytes(iv);
            }
            symmetricAlgorithm.IV = iv;
            // The CryptoStream writes the final padded block when it is disposed. For that reason
            // it is closed before the buffer is read below.
            using (ICryptoTransform transform = symmetricAlgorithm.CreateEncryptor())
            {
                using CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                cryptoStream.Write(plaintext.Array, plaintext.Offset, plaintext.Count);
            }
        }
        finally
        {
            if (symmetricAlgorithm != null)
            {
                symmetricAlgorithm.Dispose();
            }
        }
        // The segment covers only the bytes actually written. Example: 20 bytes of plaintext pad
        // to 32 bytes of ciphertext, so with HMAC-SHA256 the result is 16 + 32 + 32 = 80 bytes.
        if (!memoryStream.TryGetBuffer(out var cipherText))
        {
            throw new InvalidOperationException();
        }

        byte[] tag;
        using (HashAlgorithm hashAlgorithm = CreateHmac())
        {
            // The MAC input order is IV, then ciphertext, then associated data and its length.
            // Decrypt must feed the same order.
            hashAlgorithm.TransformBlock(iv, 0, iv.Length, iv, 0);
            hashAlgorithm.TransformBlock(cipherText.Array, cipherText.Offset, cipherText.Count, cipherText.Array, cipherText.Offset);
            if (authenticatedEncryption)
            {
                AppendAssociatedData(associatedData, hashAlgorithm);
            }
            // Finalising with an empty block is what makes Hash available.
            hashAlgorithm.TransformFinalBlock(Array.Empty<byte>(), 0, 0);
            tag = hashAlgorithm.Hash;
        }

        byte[] result = new byte[iv.Length + cipherText.Count + tag.Length];
        Array.Copy(iv, result, iv.Length);
        Array.Copy(cipherText.Array, cipherText.Offset, result, iv.Length, cipherText.Count);
        Array.Copy(tag, 0, result, iv.Length + cipherText.Count, tag.Length);
        return result;
    }

    public ArraySegment<byte> Decrypt(ArraySegment<byte> cipherText, ArraySegment<byte>? associatedData)
    {
        if (associatedData.HasValue && !authenticatedEncryption)
        {
            throw new InvalidOperationException(ResourceStrings2.GetString(-1955393805));
        }
        // Decrypt follows the layout Encrypt produces: IV first, tag in the last HashSize/8 bytes,
        // and everything before the tag MACed.
        int tagLength;
        ArraySegment<byte> tag;
        byte[] computedTag;
        using (HashAlgorithm hmac = CreateHmac())
        {
            // The tag is 32 bytes for HMAC-SHA256 and 48 bytes for HMAC-SHA384. Both sides must
            // therefore use authentication keys on the same side of the 32-byte threshold, or the
            // same forceHmacSha256 setting.
            tagLength = hmac.HashSize / 8;
            if (cipherText.Count < tagLength)
            {
                throw new CryptographicException(ResourceStrings2.GetString(-1955393992));
            }
            tag = new ArraySegment<byte>(cipherText.Array, cipherText.Offset + cipherText.Count - tagLength, tagLength);
            // Everything before the tag, meaning the IV plus the ciphertext, is MACed.
            hmac.TransformBlock(cipherText.Array, cipherText.Offset, cipherText.Count - tag.Count, cipherText.Array, cipherText.Offset);
            if (authenticatedEncryption)
            {
                AppendAssociatedData(associatedData, hmac);
            }
            hmac.TransformFinalBlock(Array.Empty<byte>(), 0, 0);
            computedTag = hmac.Hash;
        }
        // The tag is verified before any decryption, so altered input is rejected here and never
        // reaches the padding check.
        if (!ConstantTimeEquals(tag, new ArraySegment<byte>(computedTag)))
        {
            throw new CryptographicException(ResourceStrings2.GetString(-1955394023));
        }

        using MemoryStream memoryStream = new MemoryStream();
        SymmetricAlgorithm symmetricAlgorithm = CreateSymmetricAlgorithm();
        try
        {
            int ivLength = symmetricAlgorithm.BlockSize / 8;
            // The earlier length check only made room for the tag. This one also makes room for
            // the IV.
            if (cipherText.Count < tag.Count + ivLength)
            {
                throw new CryptographicException(ResourceStrings2.GetString(-1955393992));
            }

            var ivSegment = new ArraySegment<byte>(cipherText.Array, cipherText.Offset, ivLength);
            // Example: 80 input bytes with a 16-byte IV and a 32-byte tag leave 32 bytes of
            // ciphertext.
            var encryptedSegment = new ArraySegment<byte>(cipherText.Array, cipherText.Offset + ivLength, cipherText.Count - (ivLength + tag.Count));
            byte[] iv = new byte[ivSegment.Count];
            Array.Copy(ivSegment.Array, ivSegment.Offset, iv, 0, iv.Length);
            symmetricAlgorithm.IV = iv;
            using (ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor())
            {
                using CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                cryptoStream.Write(encryptedSegment.Array, encryptedSegment.Offset, encryptedSegment.Count);
            }
        }
        finally
        {
            if (symmetricAlgorithm != null)
            {
                symmetricAlgorithm.Dispose();
            }
        }
        if (!memoryStream.TryGetBuffer(out var plaintext))
        {
            throw new InvalidOperationException();
        }

        // The segment points into the MemoryStream's buffer, whose array can be longer than the
        // plaintext. Callers must honour Offset and Count.
        return plaintext;
    }

    private static void AppendAssociatedData(ArraySegment<byte>? associatedData, HashAlgorithm hashAlgorithm)
	{
		// A present segment with a null array, such as default(ArraySegment), is rejected rather
		// than treated as empty.
		if (associatedData != null && associatedData.Value.Array == null)
		{
			throw new ArgumentException(ResourceStrings2.GetString(-1955393940));
		}
		if (associatedData != null)
		{
			hashAlgorithm.TransformBlock(associatedData.Value.Array, associatedData.Value.Offset, associatedData.Value.Count, associatedData.Value.Array, associatedData.Value.Offset);
		}
		// Appends the length as 8 big-endian bytes on any host. Absent data is encoded as -1, so
		// absent and empty (0) give different tags. Example: a count of 5 gives 00 00 00 00 00 00
		// 00 05, and absent data gives eight FF bytes.
		byte[] bytes = BitConverter.GetBytes(IPAddress.HostToNetworkOrder((long)(associatedData == null ? (-1) : associatedData.Value.Count)));
		hashAlgorithm.TransformBlock(bytes, 0, bytes.Length, bytes, 0);
	}

	private SymmetricAlgorithm CreateSymmetricAlgorithm()
	{
		// Every call returns a new instance, and the caller disposes it.
		Aes aes = CreateAes();
		// The key size is derived from the key, so a 16-byte key gives 128 bits.
		aes.KeySize = encryptionKey.Length * 8;
		aes.Key = encryptionKey;
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		return aes;
	}

	private HashAlgorithm CreateHmac()
	{
		// An authentication key of up to 32 bytes gives HMAC-SHA256. Longer keys give HMAC-SHA384
		// unless SHA-256 is forced.
		if (authenticationKey.Length <= 32 || forceHmacSha256)
		{
			return new HMACSHA256(authenticationKey);
		}
		return new HMACSHA384(authenticationKey);
	}

	[Serializable]
	private sealed partial class CryptoProviders
	{
		/// <summary>
		/// The shared instance the static constructor reads its provider factories from.
		/// </summary>
		public static readonly CryptoProviders Instance = new CryptoProviders();

		public CryptoProviders()
		{
		}
	}
}
