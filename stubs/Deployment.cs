// Stand-in for the modeler's library Zenranix.Modeler.Deployment: only the members that mpr2json calls.
namespace Zenranix.Modeler.Deployment
{
	/// <summary>
	/// What a project file says of itself.
	/// </summary>
	public class Metadata
	{
		public Metadata( string productVersion )
		{
			this.ProductVersion = productVersion;
		}

		public string ProductVersion { get; }
	}
}
