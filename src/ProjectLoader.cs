/*
 * Opens an mpr project file. It confirms the file exists and reads its metadata to check that the
 * stored product version can be opened. It then loads the Project through the Database and runs
 * automatic conversion on it. Each failure it detects is raised as a BuildException, as is a
 * StorageException during loading.
 */
using System;
using Zenranix.Modeler.Core;
using Zenranix.Modeler.Main;
using Zenranix.Modeler.Projects;
using Zenranix.Modeler.Packaging;
using Zenranix.Modeler.Projects.Conversions;
using Zenranix.Modeler.Storage;
using Zenranix.Modeler.Utility;
using System.IO;
using Zenranix.Modeler.Deployment;

namespace Zenranix.Mpr2Json
{
	[Service]
	internal class ProjectLoader : IProjectLoader
	{

		public IProject Load( string mprFilePath )
		{
			return OpenMprFile( mprFilePath );
		}

		private static IProject OpenMprFile( string mprFilePath )
		{
			if( !File.Exists( mprFilePath ) )
			{
				throw new BuildException( $"The project file '{mprFilePath}' does not exist." );
			}

			// The version is checked from the file's metadata before the database is opened.
			CheckVersion( mprFilePath );

			try
			{
				var project = Database.Do( mprFilePath, false, db => db.Load<Project>() );
				// A false result from conversion counts as failure; the BuildException thrown here
				// is not caught by the StorageException handler below.
				if( !project.ConvertProject( mprFilePath, ConversionMode.Automatic ) )
				{
					throw new BuildException( "The project could not be converted" );
				}
				return project;
			}
			catch( StorageException e )
			{
				// Only the storage error's message is kept; the original exception is not attached
				// as the inner exception.
				throw new BuildException( $"Error reading project file '{mprFilePath}': {e.Message}" );
			}
		}

		private static void CheckVersion( string mprFilePath )
		{
			var result = CheckProjectVersion( RetrieveMetadata( mprFilePath ) );
			if( result.Failed )
				throw new BuildException( $"The project file '{mprFilePath}' cannot be opened: {result.ErrorMessage}" );
		}

		private static Result CheckProjectVersion( Metadata metadata )
		{
			return ModelerVersion.CheckProjectVersion( metadata.ProductVersion );
		}

		private static Metadata RetrieveMetadata( string mprFilePath )
		{
			var retrieveResult = MetadataUtil.RetrieveMetadata( mprFilePath );
			if( retrieveResult.Failed )
				throw new BuildException( retrieveResult.ErrorMessage, retrieveResult.Exception );
			return retrieveResult.Value;
		}

	}
}
