/*
 * Runs the converter the way a real start does, through ProgramHelper.InitializeAndRun, and reads
 * its console output by swapping Console.Out for a StringWriter. xUnit makes a new instance for
 * each test, so every test gets a fresh temporary folder from the constructor, which Dispose
 * deletes. The project files are JSON unit trees of the kind Database reads, so they can be
 * written inline.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using Zenranix.CommandLine.Shared;
using Zenranix.Modeler.Core;
using Zenranix.Modeler.Utility;

namespace Zenranix.Mpr2Json.Tests
{
	/// <summary>
	/// Runs the tool as Program.Main joins it, on projects written into a folder of each test's own.
	/// </summary>
	public class Mpr2JsonTests : IDisposable
	{
		/// <summary>
		/// ProductVersion 9.1.0 has major 9, which is not below 10 - 1, so ConvertProject accepts
		/// it and rewrites it to 10.4.0. The Page sits in a folder, and the Workflow has a null SDK
		/// type name.
		/// </summary>
		private const string PROJECT = @"{ '$Type': 'Project', 'Name': 'Shop', 'ProductVersion': '9.1.0', 'Units': [
			{ '$Type': 'Module', 'Name': 'Sales', 'Units': [
				{ '$Type': 'Folder', 'Name': 'Orders', 'Units': [ { '$Type': 'Page', 'Name': 'Home', 'Title': 'Hi' } ] },
				{ '$Type': 'Workflow', 'Name': 'Approve' } ] },
			{ '$Type': 'Module', 'Name': 'Admin', 'Units': [ { '$Type': 'Sketch', 'Name': 'Ideas' } ] } ] }";

		private readonly string folder = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
		private readonly string mprPath;
		private readonly string outputDir;

		public Mpr2JsonTests()
		{
			Directory.CreateDirectory( this.folder );
			this.mprPath = Path.Combine( this.folder, "Shop.mpr" );
			this.outputDir = Path.Combine( this.folder, "out" );
		}

		public void Dispose()
		{
			Directory.Delete( this.folder, true );
		}

		private (int ExitCode, string Output) Run( params string[] args )
		{
			// Each run resolves with a new dictionary, so services such as FileSystem and its
			// allowed paths never carry over from one run to the next.
			return Capture( () => ProgramHelper.InitializeAndRun<IMpr2JsonConverter>( ( c ) => c.Convert( args ) ) );
		}

		private static (int ExitCode, string Output) Capture( Func<int> run )
		{
			var output = new StringWriter();
			var console = Console.Out;
			Console.SetOut( output );
			try
			{
				return ( run(), output.ToString() );
			}
			finally
			{
				Console.SetOut( console );
			}
		}

		[Fact]
		public void ConvertsEachExportedDocumentAndListsTheSkippedOnes()
		{
			File.WriteAllText( this.mprPath, PROJECT );

			var (exitCode, output) = this.Run( this.mprPath, this.outputDir );

			Assert.Equal( 0, exitCode );
			// Only the Page is written, under its module's name and not under its folder's name.
			Assert.Equal( new[] { Path.Combine( this.outputDir, "Sales", "Home.json" ) },
				Directory.GetFiles( this.outputDir, "*", SearchOption.AllDirectories ) );
			// The expected array is the chain of containers from the root down to the page, each
			// without "Units". Replace turns the double quotes into single ones, so the two
			// strings can be compared.
			Assert.Equal( "[{'$Type':'Project','Name':'Shop','ProductVersion':'10.4.0'},{'$Type':'Module','Name':'Sales'},"
					+ "{'$Type':'Folder','Name':'Orders'},{'$Type':'Page','Name':'Home','Title':'Hi'}]",
				JArray.Parse( File.ReadAllText( Path.Combine( this.outputDir, "Sales", "Home.json" ) ) ).ToString( Formatting.None ).Replace( '"', '\'' ) );
			// Searching for "\n" matches both "\n" and "\r\n" line endings.
			Assert.Contains( "\n  Workflow Sales.Approve", output );
			Assert.Contains( $"Exported 1 documents to {this.outputDir}.", output );
		}

		[Fact]
		public void RefusesBadArgumentsWithTheUsageOrTheMessage()
		{
			File.WriteAllText( this.mprPath, PROJECT );
			Directory.CreateDirectory( this.outputDir );
			File.WriteAllText( Path.Combine( this.outputDir, "keep.txt" ), "" );

			Assert.Equal( ( 2, "Usage: mpr2json <mpr-path> <output-dir>" + Environment.NewLine ), this.Run() );
			Assert.Equal( ( 2, "Usage: mpr2json <mpr-path> <output-dir>" + Environment.NewLine ), this.Run( this.mprPath, this.outputDir, "x" ) );
			var (exitCode, output) = this.Run( this.mprPath, this.outputDir );
			Assert.Equal( 2, exitCode );
			// The directory still holds only keep.txt, so nothing was written to it.
			Assert.StartsWith( $"Output directory '{this.outputDir}' is not empty.", output );
			Assert.Single( Directory.GetFileSystemEntries( this.outputDir ) );
		}

		/// <summary>
		/// Loads the project and puts a folder into the output directory before the export.
		/// </summary>
		private class LoaderThatFillsTheOutput : IProjectLoader
		{
			private readonly string outputDir;

			public LoaderThatFillsTheOutput( string outputDir )
			{
				this.outputDir = outputDir;
			}

			public IProject Load( string mprFilePath )
			{
				// Makes the output directory non-empty after the converter's own check, so the
				// exporter's check is the one that fails, with exit code 3.
				Directory.CreateDirectory( this.outputDir );
				return new ProjectLoader().Load( mprFilePath );
			}
		}

		[Fact]
		public void ExporterRefusesAnOutputDirectoryWithEntries()
		{
			File.WriteAllText( this.mprPath, PROJECT );
			var fileSystem = new FileSystem();
			var converter = new Mpr2JsonConverter( new LoaderThatFillsTheOutput( Path.Combine( this.outputDir, "Sales" ) ), new JsonExporter( fileSystem ), fileSystem );

			var (exitCode, output) = Capture( () => converter.Convert( new[] { this.mprPath, this.outputDir } ) );

			Assert.Equal( 3, exitCode );
			Assert.Contains( $"Exporting project...Output directory '{this.outputDir}' is not empty. Aborting json export.", output );
		}

		/// <summary>
		/// In order: no file; unparsable JSON; 11.0.0 is newer than 10.4.0; TypeCache does not know
		/// "Gadget"; 8.9.0 has major 8, which is below 9.
		/// </summary>
		[Theory]
		[InlineData( null, "The project file '{0}' does not exist." )]
		[InlineData( "not json", "The metadata of '{0}' cannot be read: " )]
		[InlineData( "{ '$Type': 'Project', 'ProductVersion': '11.0.0' }", "The project file '{0}' cannot be opened: " )]
		[InlineData( "{ '$Type': 'Project', 'ProductVersion': '10.0.0', 'Units': [ { '$Type': 'Gadget' } ] }", "Error reading project file '{0}': " )]
		[InlineData( "{ '$Type': 'Project', 'ProductVersion': '8.9.0' }", "The project could not be converted" )]
		public void ReportsAProjectThatCannotBeLoaded( string project, string message )
		{
			if( project != null )
				File.WriteAllText( this.mprPath, project );

			var (exitCode, output) = this.Run( this.mprPath, this.outputDir );

			Assert.Equal( 1, exitCode );
			Assert.Contains( Environment.NewLine + string.Format( message, this.mprPath ), output );
		}
	}
}
