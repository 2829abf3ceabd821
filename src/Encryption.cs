using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

using NUnit.Framework;

namespace zalbezo.Utility
{
	public class Encryption
	{
		//local variables
		private RijndaelManaged crypt;
		private ASCIIEncoding converter;
		private Byte[ ] iv;
		private Byte[ ] key;
		
		/// <summary>
		/// Encrypt option
		/// </summary>
		/// <param name="ValueToEncrypt">Value that is to be encrypted</param>
		/// <returns></returns>
		public string Encrypt( string ValueToEncrypt )
		{
			//determine what we want to encrypt
			Byte[ ] valueToEncrypt = converter.GetBytes( ValueToEncrypt );

			//call the createEncryptor method to generate our stream
			ICryptoTransform cryptoTransform = crypt.CreateEncryptor( key, iv );

			//now declare our crypt stream
			MemoryStream msEncrypt = new MemoryStream( );
			CryptoStream csEncrypt = new CryptoStream( msEncrypt, 
				cryptoTransform, CryptoStreamMode.Write );

			//perform the encryption
			csEncrypt.Write( valueToEncrypt, 0, valueToEncrypt.Length );
			csEncrypt.FlushFinalBlock( );
			
			//get the result
			Byte[ ] encryptedByteArray = msEncrypt.ToArray( );

			//return as base64 string, so every byte survives
			return Convert.ToBase64String( encryptedByteArray );
		}


		/// <summary>
		/// Decrypt option
		/// </summary>
		/// <param name="ValueToDecrypt"></param>
		/// <returns></returns>
		public string Decrypt( string ValueToDecrypt )
		{
			// This throws FormatException when the input is not valid Base64.
			return this.Decrypt( Convert.FromBase64String( ValueToDecrypt ) );
		}


		/// <summary>
		/// Decrypt option
		/// </summary>
		/// <param name="ValueToDecrypt"></param>
		/// <returns></returns>
		public string Decrypt( Byte[ ] ValueToDecrypt )
		{
			//call the stream
			ICryptoTransform cryptoTransform = crypt.CreateDecryptor( key, iv );

			//and now the stream we need
			MemoryStream msDecrypt = new MemoryStream( ValueToDecrypt );
			CryptoStream csDecrypt = new CryptoStream( msDecrypt, cryptoTransform, 
				CryptoStreamMode.Read );

			//get the decrypted byte array
			Byte[ ] decrypted = new Byte[ ValueToDecrypt.Length ];
			int offset = 0, read;
			while ( ( read = csDecrypt.Read( decrypted, offset, decrypted.Length - offset ) ) > 0 )
				offset += read;

			//and convert back to a string
			string decryptedValue = converter.GetString( decrypted );
			// This strips the zero tail left in the oversized buffer, but also any leading or
			// trailing NUL characters of the original text.
			decryptedValue = decryptedValue.Trim( '\0' );
			return decryptedValue;
		}


		/// <summary>
		/// Takes in an installation info object and spits out a padded string for use as a key
		/// </summary>
		/// <param name="ValueToHash"></param>
		/// <returns></returns>
		public static string HashValue( InstallationInfo ValueToHash )
		{
			//hash the values
			int value = ValueToHash.GetHashCode( );

			//for now, just pad everything up to like a 16 character length			
			string paddedValue = value.ToString( ).PadRight( 16, '0' );

			// int.ToString gives at most 11 characters ("-2147483648"), so the result is always 16
			// long; for example, 12345 gives "1234500000000000". Codes that differ only in
			// trailing zeros, like 12 and 120, give the same string.
			return paddedValue;
		}
		
		
		/// <summary>
		/// Constructor, accepting in a key to use.  Requires 32 characters (256 bits)
		/// </summary>
		/// <param name="Key">Any value - will be padded up to 32 characters if 
		/// needed, and cut to 32 if longer</param>
		public Encryption( string Key )
		{
			//setup
			crypt = new RijndaelManaged( );
			crypt.KeySize = 256;
			// A 256-bit block needs a 32-byte IV, which is why the IV below is padded to 32
			// characters.
			crypt.BlockSize = 256;
			crypt.Padding = PaddingMode.PKCS7;
			converter = new ASCIIEncoding( );
			iv = converter.GetBytes( "zalbezo".PadRight( 32, 'Z' ) );
			// For example, "secret" becomes "secret" followed by 26 'G' characters, and keys that
			// agree in their first 32 characters give the same key.
			key = converter.GetBytes( Key.PadRight( 32, 'G' ).Substring( 0, 32 ) );
		}


		/// <summary>
		/// Destructor
		/// </summary>
		~Encryption( )
		{
			//do a few things to unallocate some memory
			crypt = null;
			converter = null;
		}


		[ TestFixture ]
		public class Tests
		{
			[ Test ]
			public void TestRoundTrip( )
			{
				string clearText = "A text that runs over several 32-byte blocks of Rijndael";
				string encrypted = new Encryption( "secret" ).Encrypt( clearText );

				Assert.AreEqual( clearText, new Encryption( "secret" ).Decrypt( encrypted ) );

				//another key must not give the text back
				try
				{
					// A wrong key usually breaks the PKCS7 padding check and throws, so either a
					// throw or a different text passes.
					Assert.AreNotEqual( clearText, new Encryption( "other" ).Decrypt( encrypted ) );
				}
				catch ( CryptographicException )
				{
				}
			}


			[ Test ]
			public void TestHashValue( )
			{
				InstallationInfo first = new InstallationInfo( );
				InstallationInfo same = new InstallationInfo( );
				InstallationInfo other = new InstallationInfo( );
				other.MachineName = first.MachineName + "2";

				string key = Encryption.HashValue( first );
				Assert.AreEqual( 16, key.Length );
				Assert.AreEqual( key, Encryption.HashValue( same ) );
				Assert.AreNotEqual( key, Encryption.HashValue( other ) );
			}
		}
	}
}
