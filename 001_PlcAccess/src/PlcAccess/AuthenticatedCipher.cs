/*
 * Encrypts and authenticates messages with AES-CBC followed by an HMAC over the result. Encrypt
 * produces IV, ciphertext and tag in one array. Decrypt recomputes the tag over the same leading
 * bytes, compares it in constant time, and only then decrypts. Both sides feed optional associated
 * data and its length into the HMAC through AppendAssociatedData, so a message sealed with one
 * associated value fails to open with another. The HMAC variant, and with it the tag length,
 * follows from the salt length and the useSha256 flag, so both ends need identical settings.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace PlcAccess;

/// <summary>Represents a cryptographic algorithm that encrypts data with AES and authenticates it with an HMAC.</summary>
internal sealed class AuthenticatedCipher
{
	/// <summary>Specifies the factory that creates the AES provider.</summary>
	public static readonly Func<Aes> AesFactory;

	/// <summary>Specifies the factory that creates the SHA-256 provider.</summary>
	public static readonly Func<SHA256> Sha256Factory;

	/// <summary>Specifies the factory that creates the SHA-512 provider.</summary>
	public static readonly Func<SHA512> Sha512Factory;

	/// <summary>
	/// AES key, 16 or 32 bytes as enforced by the constructor.
	/// </summary>
	private readonly byte[] key;
	/// <summary>
	/// Used as the HMAC key; its length also selects between HMAC-SHA256 and HMAC-SHA384.
	/// </summary>
	private readonly byte[] salt;
	/// <summary>
	/// Both flags are fixed at construction and must match between the encrypting and decrypting
	/// instances, since one changes what the tag covers and the other its length.
	/// </summary>
	private readonly bool authenticateAssociatedData, useSha256;

	/// <summary>Initializes the <see cref="AuthenticatedCipher"/> class.</summary>
	static AuthenticatedCipher()
	{
		// AES always uses the CNG implementation; only the hash factories have a fallback.
		AesFactory = () => new AesCng();
		try
		{
			// A test hash of a 16-byte buffer checks whether the CNG provider works on this
			// system; any exception leaves the factory unset.
			using (var sha256 = new SHA256Cng())
				sha256.ComputeHash(new byte[16]);

			Sha256Factory = () => new SHA256Cng();
		}
		catch
		{
		}

		// Falls back to the default SHA256 implementation when the CNG probe failed.
		if (Sha256Factory == null)
			Sha256Factory = SHA256.Create;

		try
		{
			using (var sha512 = new SHA512Cng())
				sha512.ComputeHash(new byte[16]);

			Sha512Factory = () => new SHA512Cng();
		}
		catch
		{
		}

		// Same fallback for SHA-512 when its CNG probe failed.
		if (Sha512Factory == null)
			Sha512Factory = SHA512.Create;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="AuthenticatedCipher"/> class with the specified cryptographic key.
	/// </summary>
	/// <param name="key">Specifies the shared secret key to use for the crypto algorithm.</param>
	/// <param name="salt">Specifies the key to use for the message authentication code.</param>
	/// <param name="authenticateAssociatedData">Specifies a value indicating whether additional authenticated data is included in the message authentication code.</param>
	/// <param name="useSha256">Specifies a value indicating whether to always use HMAC-SHA256 instead of HMAC-SHA384.</param>
	/// <exception cref="ArgumentException">The length of <paramref name="key"/> is neither 128 nor 256 bits.</exception>
	public AuthenticatedCipher(byte[] key, byte[] salt, bool authenticateAssociatedData = true, bool useSha256 = false)
	{
		// Null key or salt is rejected before anything is stored.
		Guard2.EnsureNotNull(key, StringResources.GetString(-1445201971), false);
		Guard2.EnsureNotNull(salt, StringResources.GetString(-1445201959), false);
		this.key = key;
		this.salt = salt;
		this.authenticateAssociatedData = authenticateAssociatedData;
		this.useSha256 = useSha256;
		// Only 16-byte or 32-byte keys, that is AES-128 or AES-256, are accepted; a 24-byte key is
		// rejected.
		if (this.key.Length != 128 / 8 && this.key.Length != 256 / 8)
			throw new ArgumentException(StringResources.GetString(-1445201940));
	}

	/// <summary>
	/// Stores in the supplied byte arrays newly generated random bytes.
	/// </summary>
	/// <param name="first">Receives the first array of random bytes.</param>
	/// <param name="second">Receives the second array of random bytes.</param>
	/// <param name="firstLength">Specifies the number of bytes in the first array.</param>
	/// <param name="secondLength">Specifies the number of bytes in the second array.</param>
	public static void GenerateRandomPair(out byte[] first, out byte[] second, int firstLength, int secondLength)
	{
		first = new byte[firstLength];
		second = new byte[secondLength];
		using RandomNumberGenerator random = RandomNumberGenerator.Create();
		random.GetBytes(first);
		random.GetBytes(second);
	}

	/// <summary>Compares two byte sequences in a time that does not depend on their contents.</summary>
	[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
	public static bool ConstantTimeEquals(ArraySegment<byte> left, ArraySegment<byte> right)
	{
		// Seeding with the XOR of the lengths makes sequences of different length compare unequal
		// even when the shorter is a prefix of the longer.
		int difference = left.Count ^ right.Count;
		// Every byte pair up to the shorter length is visited and differences are ORed in without
		// an early exit, so running time depends only on the lengths. Example: two 32-byte tags
		// differing only in the last byte still run all 32 steps and return false.
		for (int index = 0; index < left.Count && index < right.Count; ++index)
			difference |= right.Array[right.Offset + index] ^ left.Array[left.Offset + index];
		return difference == 0;
	}

	/// <summary>
	/// Encrypts the supplied plaintext and returns the initialization vector, the ciphertext and the message authentication code as a new byte array.
	/// </summary>
	/// <param name="plaintext">Specifies the plaintext to encrypt.</param>
	/// <param name="associatedData">Specifies the additional authenticated data.</param>
	/// <returns>The initialization vector, the ciphertext and the message authentication code.</returns>
	/// <exception cref="InvalidOperationException"><paramref name="associatedData" /> is specified but the current instance does not authenticate additional data.</exception>
	/// <exception cref="CryptographicException">The function failed to perform its operation.</exception>
	public byte[] Encrypt(ArraySegment<byte> plaintext, ArraySegment<byte>? associatedData)
	{
		Guard2.EnsureNotNull(plaintext, StringResources.GetString(-1445203933), false);
		// Passing associated data to an instance built without associated-data support is an error
		// rather than being silently ignored.
		if (associatedData != null && !this.authenticateAssociatedData)
			throw new InvalidOperationException(StringResources.GetString(-1445203917));
		byte[] iv, mac;
		ArraySegment<byte> ciphertext;
		using (var stream = new MemoryStream())
		{
			using (var aes = CreateAes())
			{
				// The IV is one AES block, 16 bytes, drawn fresh for every call so equal
				// plaintexts give different ciphertexts.
				iv = new byte[aes.BlockSize / 8];
				using (RandomNumberGenerator random = RandomNumberGenerator.Create())
					random.GetBytes(iv);

				aes.IV = iv;
				using (var encryptor = aes.CreateEncryptor())
				using (var cryptoStream = new CryptoStream(stream, encryptor, CryptoStreamMode.Write))
					cryptoStream.Write(plaintext.Array, plaintext.Offset, plaintext.Count);
			}

			// Read after the crypto stream has been disposed, which writes the final padded block.
			// PKCS7 always adds padding, so 20 bytes of plaintext become 32 bytes of ciphertext
			// and 32 bytes become 48.
			if (!stream.TryGetBuffer(out ciphertext))
				throw new InvalidOperationException();
		}

		using (var hmac = CreateHmac())
		{
			// The tag covers the IV and then the ciphertext; Decrypt feeds the same bytes as one
			// contiguous run, which gives the same HMAC.
			hmac.TransformBlock(iv, 0, iv.Length, iv, 0);
			hmac.TransformBlock(ciphertext.Array, ciphertext.Offset, ciphertext.Count, ciphertext.Array, ciphertext.Offset);
			// When associated data is authenticated, its length field is hashed even if no data
			// was given, so both sides always hash the same trailing field.
			if (this.authenticateAssociatedData)
				AuthenticatedCipher.AppendAssociatedData(associatedData, hmac);
			hmac.TransformFinalBlock(Array.Empty<byte>(), 0, 0);
			mac = hmac.Hash;
		}

		// Layout is IV, ciphertext, tag. Example: a 20-byte plaintext with HMAC-SHA256 gives 16 +
		// 32 + 32 = 80 bytes.
		var result = new byte[iv.Length + ciphertext.Count + mac.Length];
		Buffer.BlockCopy(iv, 0, result, 0, iv.Length);
		Buffer.BlockCopy(ciphertext.Array, ciphertext.Offset, result, iv.Length, ciphertext.Count);
		Buffer.BlockCopy(mac, 0, result, iv.Length + ciphertext.Count, mac.Length);
		return result;
	}

	/// <summary>
	/// Verifies and decrypts the supplied ciphertext and returns the plaintext.
	/// </summary>
	/// <param name="ciphertext">Specifies the initialization vector, the ciphertext and the message authentication code.</param>
	/// <param name="associatedData">Specifies the additional authenticated data.</param>
	/// <returns>The decrypted plaintext.</returns>
	/// <exception cref="InvalidOperationException"><paramref name="associatedData" /> is specified but the current instance does not authenticate additional data.</exception>
	/// <exception cref="CryptographicException">The integrity of <paramref name="ciphertext" /> could not be verified, or the function failed to perform its operation.</exception>
	public ArraySegment<byte> Decrypt(ArraySegment<byte> ciphertext, ArraySegment<byte>? associatedData)
	{
		// Same associated-data guard as Encrypt, checked before any hashing.
		if (associatedData != null && !this.authenticateAssociatedData)
			throw new InvalidOperationException(StringResources.GetString(-1445203917));
		byte[] computedMac;
		ArraySegment<byte> mac;
		int macLength;
		using (var hmac = CreateHmac())
		{
			// Tag length follows the HMAC chosen by CreateHmac: 32 bytes for SHA-256, 48 for
			// SHA-384.
			macLength = hmac.HashSize / 8;
			if (ciphertext.Count < macLength)
				throw new CryptographicException(StringResources.GetString(-1445203864));
			// The tag is the last macLength bytes; everything before it, IV and ciphertext
			// together, is what Encrypt hashed. Example: an 80-byte input with a 32-byte tag
			// hashes bytes 0 to 47 and compares them against bytes 48 to 79.
			mac = new ArraySegment<byte>(ciphertext.Array, ciphertext.Offset + ciphertext.Count - macLength, macLength);
			hmac.TransformBlock(ciphertext.Array, ciphertext.Offset, ciphertext.Count - mac.Count, ciphertext.Array, ciphertext.Offset);
			if (this.authenticateAssociatedData)
				AuthenticatedCipher.AppendAssociatedData(associatedData, hmac);
			hmac.TransformFinalBlock(Array.Empty<byte>(), 0, 0);
			computedMac = hmac.Hash;
		}

		// The tag is checked before any decryption, so an altered message throws without AES ever
		// running.
		if (!AuthenticatedCipher.ConstantTimeEquals(mac, new ArraySegment<byte>(computedMac)))
			throw new CryptographicException(StringResources.GetString(-1445203831));
		using (var stream = new MemoryStream())
		{
			using (var aes = CreateAes())
			{
				int blockLength = aes.BlockSize / 8;
				// The input must hold a full IV block in front of the tag; otherwise the data
				// segment below would have a negative length.
				if (ciphertext.Count < mac.Count + blockLength)
					throw new CryptographicException(StringResources.GetString(-1445203864));
				var ivSegment = new ArraySegment<byte>(ciphertext.Array, ciphertext.Offset, blockLength);
				// The ciphertext is whatever lies between the IV and the tag.
				var dataSegment = new ArraySegment<byte>(ciphertext.Array, ciphertext.Offset + blockLength, ciphertext.Count - (blockLength + mac.Count));
				var iv = new byte[ivSegment.Count];
				Buffer.BlockCopy(ivSegment.Array, ivSegment.Offset, iv, 0, iv.Length);
				aes.IV = iv;
				using (var decryptor = aes.CreateDecryptor())
				using (var cryptoStream = new CryptoStream(stream, decryptor, CryptoStreamMode.Write))
					cryptoStream.Write(dataSegment.Array, dataSegment.Offset, dataSegment.Count);
			}

			if (!stream.TryGetBuffer(out var plaintext))
				throw new InvalidOperationException();
			// The returned segment points into the memory stream's buffer and covers only the
			// plaintext bytes written, not any spare capacity.
			return plaintext;
		}
	}

	/// <summary>
	/// Updates the supplied <see cref="HashAlgorithm"/> object using the supplied additional authenticated data and its length.
	/// </summary>
	/// <param name="associatedData">Specifies the additional authenticated data.</param>
	/// <param name="hash">Specifies the hash algorithm to update.</param>
	/// <exception cref="ArgumentException"><paramref name="associatedData" /> is not <see langword="null" /> but the <see cref="ArraySegment{Byte}.Array" /> enclosed by it is.</exception>
	private static void AppendAssociatedData(ArraySegment<byte>? associatedData, HashAlgorithm hash)
	{
		// A segment that is present but has no underlying array cannot be hashed and is rejected.
		if (associatedData != null && associatedData.Value.Array == null)
			throw new ArgumentException(StringResources.GetString(-1445203780));
		if (associatedData != null)
			hash.TransformBlock(associatedData.Value.Array, associatedData.Value.Offset, associatedData.Value.Count, associatedData.Value.Array, associatedData.Value.Offset);
		// Absent associated data is encoded as length -1, so it hashes differently from an empty
		// segment of length 0. HostToNetworkOrder before GetBytes yields the 8 length bytes in
		// big-endian order on any host.
		var length = BitConverter.GetBytes(IPAddress.HostToNetworkOrder((long)(associatedData != null ? associatedData.GetValueOrDefault().Count : -1)));
		hash.TransformBlock(length, 0, length.Length, length, 0);
	}

	/// <summary>
	/// Creates a new <see cref="Aes"/> object and configures it according to the settings inside the current <see cref="AuthenticatedCipher"/> instance.
	/// </summary>
	/// <returns>A new <see cref="Aes"/> object.</returns>
	private SymmetricAlgorithm CreateAes()
	{
		Aes aes = AesFactory();
		// KeySize is set from the key length before the key itself: 16 bytes give 128 and 32 give
		// 256.
		aes.KeySize = key.Length * 8;
		aes.Key = key;
		// CBC with PKCS7 padding; Encrypt and Decrypt both get these settings from this method, so
		// they always match.
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		return aes;
	}

	/// <summary>
	/// Creates a new <see cref="System.Security.Cryptography.HMAC"/> object and configures it according to the settings inside the current <see cref="AuthenticatedCipher"/> instance.
	/// </summary>
	/// <returns>A new <see cref="System.Security.Cryptography.HMAC"/> object.</returns>
	private HashAlgorithm CreateHmac()
	{
		// Example: a 48-byte salt selects HMAC-SHA384 unless useSha256 is set; a salt of 32 bytes
		// or fewer always selects HMAC-SHA256.
		if ((salt.Length > 32) && !this.useSha256)
			return new HMACSHA384(salt);
		return new HMACSHA256(salt);
	}
}
