/*
 * Contract for running the command line on its arguments and returning an exit code.
 */
using System.Collections.Generic;

namespace Zenranix.Mpr2Json
{
	internal interface IMpr2JsonConverter
	{
		int Convert( IList<string> args );
	}
}
