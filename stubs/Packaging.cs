// Stand-in for the modeler's library Zenranix.Modeler.Packaging: only the members that mpr2json calls.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zenranix.Modeler.Deployment;
using Zenranix.Modeler.Utility;

namespace Zenranix.Modeler.Packaging
{
	/// <summary>
	/// Reads a project file's metadata without building its unit tree.
	/// </summary>
	public static class MetadataUtil
	{
		public static Result<Metadata> RetrieveMetadata( string mprFilePath )
		{
			try
			{
				return new Result<Metadata>( new Metadata( (string)JObject.Parse( File.ReadAllText( mprFilePath ) )["ProductVersion"] ) );
			}
			catch( JsonException e )
			{
				return new Result<Metadata>( $"The metadata of '{mprFilePath}' cannot be read: {e.Message}", e );
			}
		}
	}
}
