// Stand-in for the maker's Lockdll library, which can't be had here. It decrypts the downloaded
// broadcast file with AES-256-CBC; stubs/make_updater.sh encrypts with the same key and IV.
using System;
using System.IO;
using System.Security.Cryptography;

namespace Lockdll
{
	public static class GetLockDll
	{
		private const string KeyHex = "5374616e642d696e206b657920666f72207468652062726f616463617374212e";

		private const string IvHex = "496e43616c2042726f61646361737421";

		/// <summary>
		/// Decrypts the file into Updater_Decrypted.txt in the same folder; false when it cannot.
		/// </summary>
		public static bool DecryptFile(string path)
		{
			try
			{
				using (Aes aes = Aes.Create())
				{
					aes.Key = FromHex(KeyHex);
					aes.IV = FromHex(IvHex);
					aes.Mode = CipherMode.CBC;
					aes.Padding = PaddingMode.PKCS7;
					byte[] cipher = File.ReadAllBytes(path);
					byte[] plain = aes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length);
					File.WriteAllBytes(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), "Updater_Decrypted.txt"), plain);
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private static byte[] FromHex(string hex)
		{
			byte[] bytes = new byte[hex.Length / 2];
			for (int i = 0; i < bytes.Length; i++)
			{
				bytes[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
			}
			return bytes;
		}
	}
}
