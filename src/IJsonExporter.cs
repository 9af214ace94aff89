/*
 * Contract for writing a loaded project's documents as JSON into a directory and reporting the
 * outcome.
 */
using Zenranix.Modeler.Core;

namespace Zenranix.Mpr2Json
{
	internal interface IJsonExporter
	{
		ExportReport Export( IProject project, string outputDir );
	}
}
