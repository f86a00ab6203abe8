/*
 * Verifies an RSA PKCS#1 v1.5 signature over a SHA-1 hash. The public key arrives as raw bytes in
 * a fixed custom layout, which GetRsaParameters_2048_Bit_PKCS1_v1_5 slices into modulus and
 * exponent before the check.
 */
using System.Security.Cryptography;

namespace RalbeVex.Private {
	public class AY_CryptUtil {
		public AY_CryptUtil () {}

		/// <summary>
		/// Copies a 256-byte modulus from offset 33 and a 3-byte exponent from offset 33 + 256 =
		/// 289, so publicKey must hold at least 292 bytes or the indexing throws.
		/// </summary>
		public static RSAParameters GetRsaParameters_2048_Bit_PKCS1_v1_5 (byte[] publicKey) {
			RSAParameters rsaParams = new RSAParameters ();
			// Parse public key that encoded using a custom format
			int modulusNBytes = 256;
			int modulusNOffset = 33;
			int exponentNBytes = 3;
			int exponentNOffset = modulusNOffset + modulusNBytes;
			byte[] modulus = new byte[modulusNBytes];
			for (int i = 0; i < modulusNBytes; ++i) {
				modulus [i] = publicKey [modulusNOffset + i];
			}
			byte[] exponent = new byte[exponentNBytes];
			for (int i = 0; i < exponentNBytes; ++i) {
				exponent [i] = publicKey [exponentNOffset + i];
			}
			rsaParams.Modulus = modulus;
			rsaParams.Exponent = exponent;

			return rsaParams;
		}

		/// <summary>
		/// Hashes data with SHA-1 and checks the signature against that hash; a mismatch returns
		/// false.
		/// </summary>
		public static bool VerifySignature_2048_Bit_PKCS1_v1_5 (byte[] data, byte[] signature, byte[] publicKey) {
			System.Security.Cryptography.SHA1 shaM = System.Security.Cryptography.SHA1.Create();
			byte[] hashBytes = shaM.ComputeHash(data);

			RSAParameters rsaParams = GetRsaParameters_2048_Bit_PKCS1_v1_5 (publicKey);
			RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(2048);
			rsa.ImportParameters(rsaParams);
			RSAPKCS1SignatureDeformatter f = new RSAPKCS1SignatureDeformatter(rsa);
			f.SetHashAlgorithm ("SHA1");
			return f.VerifySignature (hashBytes, signature);
		}
	}
}
