/*
 * Turns ASCII text into Rijndael ciphertext and back, using a key and IV fixed in the constructor,
 * and includes an NUnit round-trip test. Encrypt pushes the text through a writing CryptoStream
 * into memory. Decrypt pulls it back through a reading stream into a buffer sized to the
 * ciphertext.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

using NUnit.Framework;

namespace zalbezo.Utility
{
  public class Cryptography
	{
		//local variables
		private byte[ ] m_IV;
    private byte[ ] m_Key;
    private ASCIIEncoding textConverter;
    private RijndaelManaged myRijndael;    
    

    /// <summary>
		/// Default Constructor
		/// </summary>
		public Cryptography( )
		{
      this.textConverter = new ASCIIEncoding( );
      this.myRijndael = new RijndaelManaged( );
      //use the same key.... to be setup in code... never to change
      this.m_IV = textConverter.GetBytes( "IV_PLACEHOLDER16" );
      this.m_Key = textConverter.GetBytes( "KEY_PLACEHOLDER1" );
    }  


    public byte[ ] Encrypt( String ClearText )
		{
      RijndaelManaged rijndael = new RijndaelManaged( );
      rijndael.IV = this.m_IV;
      rijndael.Key = m_Key;

      //we want to return the encrypted value
			byte[ ] encrypted;
			
			ICryptoTransform encryptor = rijndael.CreateEncryptor( this.m_Key, this.m_IV );
			MemoryStream msEncrypt = new MemoryStream();
			CryptoStream csEncrypt = new CryptoStream( msEncrypt, encryptor,
																										  CryptoStreamMode.Write );

			Byte[ ] clearText = textConverter.GetBytes( ClearText );
			csEncrypt.Write(clearText, 0, clearText.Length );
			// Writes the padded last block; without this, ToArray would miss the final block and
			// decryption would fail.
			csEncrypt.FlushFinalBlock( );			
			encrypted = msEncrypt.ToArray( );
			return encrypted;
		}

		
		public string Decrypt( Byte[ ] encrypted ) 
		{
			RijndaelManaged rijndael = new RijndaelManaged( );
			Byte[ ] clearText;
			ICryptoTransform decryptor = rijndael.CreateDecryptor( this.m_Key, this.m_IV );

			MemoryStream msDecrypt = new MemoryStream( encrypted );
			CryptoStream csDecrypt = new CryptoStream( msDecrypt, decryptor, 
																												  CryptoStreamMode.Read );
			// Ciphertext is never shorter than the padded plaintext, so this buffer is large
			// enough; any unfilled tail stays zero.
			clearText = new Byte[ encrypted.Length ];
			int offset = 0, read;
			// Read may return fewer bytes than requested, so the loop keeps going until it returns
			// 0.
			while ( ( read = csDecrypt.Read( clearText, offset, clearText.Length - offset ) ) > 0 )
				offset += read;
			
			// Removes the zero bytes left in the unused tail of the buffer. This also removes any
			// NUL characters that were in the original text.
			return textConverter.GetString( clearText ).Replace( "\0", "" );
		}


    [ TestFixture ]
    public class Tests
    {
      [ Test ]
			public void TestEncryption( )
			{
				Cryptography cryptography = new Cryptography( );

				byte[ ] encrypted = cryptography.Encrypt( "Just a test" );
				Console.WriteLine( encrypted );
        
				string clearText = cryptography.Decrypt( encrypted );
        clearText = clearText.TrimEnd( '\n' );
				Console.WriteLine( clearText );

				Assert.AreEqual( "Just a test",  clearText );
			}
    }
  }
}
