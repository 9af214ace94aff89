/*
 * Contract for opening a project file from its path into an IProject.
 */
using Zenranix.Modeler.Core;

namespace Zenranix.Mpr2Json
{
	internal interface IProjectLoader
	{
		IProject Load( string mprFilePath );
	}
}
