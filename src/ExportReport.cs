/*
 * Tallies one export run: documents that could not be generated are kept in the order they were
 * skipped, while successfully written documents are only counted.
 */
using System.Collections.Generic;
using Zenranix.Modeler.Common;

namespace Zenranix.Mpr2Json
{
	internal class ExportReport
	{
		private readonly List<NamedDocument> skippedDocuments = new List<NamedDocument>();
		private int numExportedDocuments = 0;

		public void AddSkippedDocument( NamedDocument document )
		{
			this.skippedDocuments.Add( document );
		}

		/// <summary>
		/// Returns the backing list itself rather than a copy.
		/// </summary>
		public IEnumerable<NamedDocument> SkippedDocuments()
		{
			return this.skippedDocuments;
		}

		public void IncrementNumberExportedDocuments()
		{
			this.numExportedDocuments++;
		}

		public int NumExportedDocuments()
		{
			return this.numExportedDocuments;
		}
	}
}
