// Stand-in for the modeler's library Zenranix.Modeler.Core: only the members that mpr2json calls.
using System.Collections.Generic;

namespace Zenranix.Modeler.Core
{
	/// <summary>
	/// A loaded project.
	/// </summary>
	public interface IProject
	{
		/// <summary>
		/// Every unit in the project's tree that is a T.
		/// </summary>
		IEnumerable<T> GetAllStorageObjects<T>();
	}
}
