// Stand-in for the modeler's library Zenranix.Modeler.Projects: only the members that mpr2json calls.
using System.Collections.Generic;
using System.Linq;
using Zenranix.Modeler.Core;
using Zenranix.Modeler.Storage;

namespace Zenranix.Modeler.Projects
{
	/// <summary>
	/// The root of the unit tree.
	/// </summary>
	public class Project : StorageUnit, IProject
	{
		public string ProductVersion
		{
			get { return (string)this.Properties["ProductVersion"]; }
			set { this.Properties["ProductVersion"] = value; }
		}

		public IEnumerable<T> GetAllStorageObjects<T>()
		{
			return this.UnitTree().OfType<T>();
		}

		protected override string GetSdkTypeName()
		{
			return "Project";
		}
	}

	/// <summary>
	/// A module of the project; each gets its own output folder.
	/// </summary>
	public class Module : StorageUnit
	{
		protected override string GetSdkTypeName()
		{
			return "Module";
		}
	}

	/// <summary>
	/// A folder in a module.
	/// </summary>
	public class Folder : StorageUnit
	{
		protected override string GetSdkTypeName()
		{
			return "Folder";
		}
	}
}
