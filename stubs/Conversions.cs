// Stand-in for the modeler's library Zenranix.Modeler.Projects.Conversions: only the members that mpr2json calls.
using System;
using Zenranix.Modeler.Main;

namespace Zenranix.Modeler.Projects.Conversions
{
	/// <summary>
	/// How a conversion runs.
	/// </summary>
	public enum ConversionMode
	{
		Automatic
	}

	/// <summary>
	/// Upgrades a loaded project to the modeler's version.
	/// </summary>
	public static class ProjectConversion
	{
		/// <summary>
		/// Converts a project of the modeler's major version or the one before; returns false for an
		/// older one.
		/// </summary>
		public static bool ConvertProject( this Project project, string mprFilePath, ConversionMode mode )
		{
			var modelerVersion = Version.Parse( ModelerVersion.GetVersionText() );
			if( Version.Parse( project.ProductVersion ).Major < modelerVersion.Major - 1 )
				return false;

			project.ProductVersion = modelerVersion.ToString();
			return true;
		}
	}
}
