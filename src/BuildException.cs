/*
 * Exception with a message and optional inner cause, thrown when loading a project fails.
 */
using System;

namespace Zenranix.Mpr2Json
{
	internal class BuildException : Exception
	{
		public BuildException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public BuildException(string message)
			: base(message)
		{
		}
	}
}
