// Stand-in for the modeler's library Zenranix.Modeler.Main: only the members that mpr2json calls.
using System;
using Zenranix.Modeler.Utility;

namespace Zenranix.Modeler.Main
{
	/// <summary>
	/// The stand-in modeler's own fixed version.
	/// </summary>
	public static class ModelerVersion
	{
		private const string VERSION = "10.4.0";

		public static string GetVersionText()
		{
			return VERSION;
		}

		/// <summary>
		/// Fails for a version that does not parse or is newer than the modeler's.
		/// </summary>
		public static Result CheckProjectVersion( string productVersion )
		{
			if( !Version.TryParse( productVersion, out var version ) )
				return new Result( $"'{productVersion}' is not a version." );

			if( version > Version.Parse( VERSION ) )
				return new Result( $"The project's version {productVersion} is newer than the modeler's {VERSION}." );

			return new Result();
		}
	}
}
