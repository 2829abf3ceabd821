using System;

using zalbezo.Utility;

namespace zalbezo.Example
{
	public class Program
	{
		/// <summary>
		/// Encrypts the text given as argument both ways, and decrypts it back
		/// </summary>
		/// <param name="Args">The text to encrypt</param>
		public static void Main( string[ ] Args )
		{
			string text = String.Join( " ", Args );

			//fixed key
			Cryptography cryptography = new Cryptography( );
			Byte[ ] bytes = cryptography.Encrypt( text );
			Console.WriteLine( "Cryptography encrypted: " + Convert.ToBase64String( bytes ) );
			Console.WriteLine( "Cryptography decrypted: " + cryptography.Decrypt( bytes ) );

			//key of this installation
			string key = Encryption.HashValue( new InstallationInfo( ) );
			Console.WriteLine( "Installation key: " + key );

			Encryption encryption = new Encryption( key );
			string encrypted = encryption.Encrypt( text );
			Console.WriteLine( "Encryption encrypted: " + encrypted );
			Console.WriteLine( "Encryption decrypted: " + encryption.Decrypt( encrypted ) );
		}
	}
}
