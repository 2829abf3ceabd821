using System;

namespace zalbezo.Utility
{
	/// <summary>
	/// What tells one installation from another
	/// </summary>
	public class InstallationInfo
	{
		//local variables
		public string MachineName = Environment.MachineName;
		public string UserName = Environment.UserName;


		/// <summary>
		/// Hash over the installation's values, the same on every run
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode( )
		{
			return ( MachineName + "\\" + UserName ).GetHashCode( );
		}
	}
}
