/*
 * Drives the command line. It checks for exactly two arguments and resolves the project file and
 * the output directory to full paths. It then loads the project, exports it and prints a summary
 * of skipped and exported documents. The injected file system is given each path only around the
 * step that needs it: the project's folder while loading, and the output directory while
 * exporting. Argument and export errors are printed and become exit codes 2 and 3, and success
 * returns 0.
 */
using System;
using System.Collections.Generic;
using Zenranix.Modeler.Common;
using System.IO;
using System.Linq;
using Zenranix.CommandLine.Shared;
using Zenranix.Modeler.Utility;

namespace Zenranix.Mpr2Json
{
	[Service]
	internal class Mpr2JsonConverter : IMpr2JsonConverter
	{
		/// <summary>
		/// Code 2 covers a wrong argument count and unusable paths; code 3 covers errors raised
		/// during export.
		/// </summary>
		private const int INVALID_ARGS = 2;
		private const int EXPORT_FAILURE = 3;

		private readonly IProjectLoader projectLoader;
		private readonly IJsonExporter jsonExporter;
		private readonly IFileSystem fileSystem;

		public Mpr2JsonConverter( [NotNull] IProjectLoader projectLoader, [NotNull] IJsonExporter jsonExporter, [NotNull] IFileSystem fileSystem )
		{
			if( projectLoader == null )
				throw new ArgumentNullException( nameof(projectLoader) );

			if( jsonExporter == null )
				throw new ArgumentNullException( nameof(jsonExporter) );

			if( fileSystem == null )
				throw new ArgumentNullException( nameof(fileSystem) );

			this.projectLoader = projectLoader;
			this.jsonExporter = jsonExporter;
			this.fileSystem = fileSystem;
		}

		/// <summary>
		/// Other exceptions, such as BuildException from loading, are not caught here and leave
		/// this method.
		/// </summary>
		public int Convert( IList<string> args )
		{
			try
			{
				return this.Run( args );
			}
			catch( ArgumentException e )
			{
				Console.WriteLine( e.Message );
				return INVALID_ARGS;
			}
			catch( ExportException e )
			{
				Console.WriteLine( e.Message );
				return EXPORT_FAILURE;
			}
		}

		private int Run( IList<string> args )
		{
			if( args.Count != 2 )
			{
				Console.WriteLine( "Usage: mpr2json <mpr-path> <output-dir>" );
				return INVALID_ARGS;
			}

			var mprPath = GetMprPath( args[0] );
			var outputDir = GetOutputDir( args[1] );
			var projectPath = Path.GetDirectoryName( mprPath );

			Console.Write( "Loading project from '{0}'...", mprPath );
			// Access to the folder holding the mpr is granted only for the duration of Load.
			fileSystem.AddAllowedPath( projectPath );
			var project = this.projectLoader.Load( mprPath );
			fileSystem.RemoveAllowedPath( projectPath );
			Console.WriteLine( " done." );

			Console.Write( "Exporting project..." );
			fileSystem.AddAllowedPath( outputDir );
			var exportReport = this.jsonExporter.Export( project, outputDir );
			fileSystem.RemoveAllowedPath( outputDir );
			Console.WriteLine( " done." );

			Console.WriteLine();

			var skippedDocuments = exportReport.SkippedDocuments().ToList();
			if( skippedDocuments.Any() )
			{
				Console.WriteLine( $"Skipped {skippedDocuments.Count} document(s) as not everything can be generated:" );
				// Each skipped document is printed on its own line, indented by two spaces, as its
				// type name followed by its UI name.
				skippedDocuments.ForEach( ( document ) => { Console.WriteLine( "  " + document.DocumentType.Name + " " + document.UIName ); } );
			}

			Console.WriteLine();
			Console.WriteLine( $"Exported {exportReport.NumExportedDocuments()} documents to {outputDir}." );
			return 0;
		}

		/// <summary>
		/// Path.GetFullPath resolves a relative path against the current directory; a
		/// NotSupportedException is rethrown as ArgumentException so that Convert reports it with
		/// code 2.
		/// </summary>
		private static string GetMprPath( string mprPathArg )
		{
			try
			{
				return Path.GetFullPath( mprPathArg );
			}
			catch( NotSupportedException e )
			{
				throw new ArgumentException( $"Invalid path to the mpr '{mprPathArg}': {e.Message}", nameof(mprPathArg) );
			}
		}

		private static string GetOutputDir( string outputDirArg )
		{
			try
			{
				var outputDir = Path.GetFullPath( outputDirArg );
				// Rejects a non-empty existing directory before the project is loaded; this
				// ArgumentException is not caught by the handler below and reaches Convert
				// unchanged.
				if( Directory.Exists( outputDir ) && Directory.EnumerateFileSystemEntries( outputDir ).Any() )
					throw new ArgumentException( $"Output directory '{outputDir}' is not empty.", nameof(outputDirArg) );

				return outputDir;
			}
			catch( NotSupportedException e )
			{
				throw new ArgumentException( $"Invalid output directory '{outputDirArg}': {e.Message}", nameof(outputDirArg) );
			}
		}
	}
}
