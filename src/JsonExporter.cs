/*
 * Writes each project document that declares its own GetSdkTypeName method to one JSON file,
 * placed under a folder named after the document's module. Each file holds a JSON array: the chain
 * of the document's storage containers from the root inward, then the document itself. A document
 * whose generation fails with a "No code generation" error is recorded as skipped, and the export
 * goes on with the rest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Zenranix.Modeler.Common;
using Zenranix.Modeler.Core;
using Zenranix.Modeler.Storage;
using Zenranix.Modeler.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Zenranix.Mpr2Json
{
	[Service]
	internal class JsonExporter : IJsonExporter
	{
		private readonly IFileSystem fileSystem;

		public JsonExporter( [NotNull] IFileSystem fileSystem )
		{
			this.fileSystem = fileSystem ?? throw new ArgumentNullException( nameof(fileSystem) );
		}

		public ExportReport Export( IProject project, string outputDir )
		{
			// Refuses a target that already holds any entry; a missing directory is accepted
			// because each module folder is created on demand.
			if( this.fileSystem.DirectoryExists( outputDir ) && this.fileSystem.GetFileSystemEntries( outputDir ).Any() )
				throw new ExportException( $"Output directory '{outputDir}' is not empty. Aborting json export." );

			var report = new ExportReport();
			var documents = project.GetAllStorageObjects<NamedDocument>().Where( IsSerializable ).ToList();
			foreach( var document in documents )
			{
				// Only an InvalidOperationException whose message starts with "No code generation"
				// marks a document as skipped; any other exception propagates and ends the export.
				try
				{
					SerializeDocument( document, outputDir );
					report.IncrementNumberExportedDocuments();
				}
				catch( InvalidOperationException e ) when ( e.Message.StartsWith( "No code generation" ) )
				{
					report.AddSkippedDocument( document );
				}
			}
			return report;
		}

		/// <summary>
		/// Because of DeclaredOnly, a GetSdkTypeName inherited from a base type does not count; the
		/// document's own runtime type must declare it as a non-public instance method.
		/// </summary>
		private static bool IsSerializable( NamedDocument document )
		{
			var getSdkTypeName = document.GetType().GetMethod( "GetSdkTypeName",
				BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance );

			return getSdkTypeName != null;
		}

		private void SerializeDocument( INamedDocument document, string outputDir )
		{
			var containers = CollectStorageContainers( document.StorageContainer, new List<IStorageUnit>() ).ToList();

			// Written first, so that a document without code generation leaves no file behind.
			var documentObject = new JTokenWriter();
			document.WriteSdkObject( Database.TypeCache, documentObject, false );

			// The target path is outputDir/module name/document name.json.
			string folder = Path.Combine( outputDir, document.GetModule().Name );
			this.fileSystem.CreateDirectory( folder );
			var filePath = Path.Combine( folder, document.Name + ".json" );

			using( var fileWriter = this.fileSystem.OpenNewFileForWriting( filePath ) )
			using( var streamWriter = new StreamWriter( fileWriter, new UTF8Encoding( false ) ) )
			using( var writer = new JsonTextWriter( streamWriter ) )
			{
				writer.WriteStartArray();

				// For a chain in which A contains B and B contains the document, the array reads
				// [A, B, document].
				containers.ForEach( unit => unit.WriteSdkObject( Database.TypeCache, writer, false ) );
				documentObject.Token.WriteTo( writer );

				writer.WriteEndArray();
			}
		}

		/// <summary>
		/// Recurses up to the unit that is its own container, then adds units on the way back, so
		/// the list runs from the root down to the starting unit: with C in B, B in A, and A in
		/// itself, starting at C yields [A, B, C].
		/// </summary>
		private static IEnumerable<IStorageUnit> CollectStorageContainers( IStorageUnit unit,
			ICollection<IStorageUnit> containers )
		{
			if( unit.StorageContainer != unit )
			{
				CollectStorageContainers( unit.StorageContainer, containers );
			}
			containers.Add( unit );

			return containers;
		}
	}
}
