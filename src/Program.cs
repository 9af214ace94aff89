/*
 * Entry point: prints an ASCII logo and the modeler version, then calls
 * ProgramHelper.InitializeAndRun with a callback that runs the converter's Convert on the raw
 * arguments. Main returns whatever that call returns.
 */
using System;
using Zenranix.CommandLine.Shared;
using Zenranix.Modeler.Main;

namespace Zenranix.Mpr2Json
{
	static class Program
	{
		/// <summary>
		/// The logo is printed with Write, so the version text continues on the logo's last line.
		/// </summary>
		private const string LOGO = @"
                      ___  _                 
                     |__ \(_)                
   _ __ ___  _ __  _ __ ) |_ ___  ___  _ __  
  | '_ ` _ \| '_ \| '__/ /| / __|/ _ \| '_ \ 
  | | | | | | |_) | | / /_| \__ \ (_) | | | |
  |_| |_| |_| .__/|_||____| |___/\___/|_| |_|
            | |          _/ |                
            |_|         |__/   ";

		private static int Main( string[] args )
		{
			Console.Write( LOGO );
			Console.WriteLine( "  v{0}", ModelerVersion.GetVersionText() );
			Console.WriteLine();
			return ProgramHelper.InitializeAndRun<IMpr2JsonConverter>( ( c ) => c.Convert( args ) );
		}
	}
}
