/*
 * Message-only exception; the converter prints its message and exits with code 3.
 */
using System;

namespace Zenranix.Mpr2Json
{
	internal class ExportException : Exception
	{
		public ExportException(string message) : base(message) {}
	}
}
