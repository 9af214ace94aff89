using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using Zenranix.CommandLine.Shared;

namespace Zenranix.Mpr2Json.Tests
{
	/// <summary>
	/// Runs the tool as Program.Main joins it, on projects written into a folder of each test's own.
	/// </summary>
	public class Mpr2JsonTests : IDisposable
	{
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
			var output = new StringWriter();
			var console = Console.Out;
			Console.SetOut( output );
			try
			{
				return ( ProgramHelper.InitializeAndRun<IMpr2JsonConverter>( ( c ) => c.Convert( args ) ), output.ToString() );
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
			Assert.Equal( new[] { Path.Combine( this.outputDir, "Sales", "Home.json" ) },
				Directory.GetFiles( this.outputDir, "*", SearchOption.AllDirectories ) );
			Assert.Equal( "[{'$Type':'Project','Name':'Shop','ProductVersion':'10.4.0'},{'$Type':'Module','Name':'Sales'},"
					+ "{'$Type':'Folder','Name':'Orders'},{'$Type':'Page','Name':'Home','Title':'Hi'}]",
				JArray.Parse( File.ReadAllText( Path.Combine( this.outputDir, "Sales", "Home.json" ) ) ).ToString( Formatting.None ).Replace( '"', '\'' ) );
			Assert.Contains( "\n  Workflow Sales.Approve", output );
			Assert.Contains( $"Exported 1 documents to {this.outputDir}.", output );
		}
	}
}
