// Stand-in for the modeler's library Zenranix.Modeler.Common: only the members that mpr2json calls.
using System;
using System.Linq;
using Zenranix.Modeler.Projects;
using Zenranix.Modeler.Storage;

namespace Zenranix.Modeler.Common
{
	/// <summary>
	/// A document of a module.
	/// </summary>
	public interface INamedDocument : IStorageUnit
	{
		string Name { get; }

		/// <summary>
		/// The module that holds the document, through any folders.
		/// </summary>
		Module GetModule();
	}

	/// <summary>
	/// The base of the document types.
	/// </summary>
	public abstract class NamedDocument : StorageUnit, INamedDocument
	{
		public Type DocumentType => this.GetType();

		/// <summary>
		/// The module-qualified name, such as Sales.Home.
		/// </summary>
		public string UIName => this.GetModule().Name + "." + this.Name;

		public Module GetModule()
		{
			var unit = this.StorageContainer;
			while( !( unit is Module ) )
				unit = unit.StorageContainer;
			return (Module)unit;
		}
	}

	/// <summary>
	/// A document that is written as JSON.
	/// </summary>
	public class Page : NamedDocument
	{
		protected override string GetSdkTypeName()
		{
			return "Page";
		}
	}

	/// <summary>
	/// A document for which no code can be generated: skipped and listed.
	/// </summary>
	public class Workflow : NamedDocument
	{
		protected override string GetSdkTypeName()
		{
			return null;
		}
	}

	/// <summary>
	/// A document with no SDK type name of its own: neither written nor listed.
	/// </summary>
	public class Sketch : NamedDocument
	{
	}
}
