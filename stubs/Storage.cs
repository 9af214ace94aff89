// Stand-in for the modeler's library Zenranix.Modeler.Storage: only the members that mpr2json calls.
// Its project file is JSON: a tree of units, each an object with "$Type" (the name of the unit's
// class), "Name", its own further properties and "Units" (the units it holds).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Zenranix.Modeler.Storage
{
	/// <summary>
	/// A unit of the project's tree.
	/// </summary>
	public interface IStorageUnit
	{
		/// <summary>
		/// The unit that holds this one; the root is its own.
		/// </summary>
		IStorageUnit StorageContainer { get; }

		/// <summary>
		/// Writes the unit as one JSON object without the units it holds. The stand-in ignores option.
		/// </summary>
		void WriteSdkObject( TypeCache typeCache, JsonWriter writer, bool option );
	}

	/// <summary>
	/// Thrown when the project file cannot be read.
	/// </summary>
	public class StorageException : Exception
	{
		public StorageException( string message ) : base( message ) {}
	}

	/// <summary>
	/// The unit classes by the name that a project file gives in "$Type".
	/// </summary>
	public class TypeCache
	{
		private readonly Dictionary<string, Type> unitTypes = typeof(StorageUnit).Assembly.GetTypes()
			.Where( type => !type.IsAbstract && typeof(StorageUnit).IsAssignableFrom( type ) )
			.ToDictionary( type => type.Name );

		public Type GetUnitType( string name )
		{
			if( name == null || !this.unitTypes.TryGetValue( name, out var type ) )
				throw new StorageException( $"Unknown unit type '{name}'." );
			return type;
		}
	}

	/// <summary>
	/// The base of every unit: its properties as the file gives them, and the units it holds.
	/// </summary>
	public abstract class StorageUnit : IStorageUnit
	{
		internal JObject Properties { get; set; }

		internal List<StorageUnit> Units { get; } = new List<StorageUnit>();

		public IStorageUnit StorageContainer { get; internal set; }

		public string Name => (string)this.Properties["Name"];

		/// <summary>
		/// The unit's type name in the SDK, or null where no code can be generated for it.
		/// </summary>
		protected virtual string GetSdkTypeName()
		{
			return null;
		}

		internal IEnumerable<StorageUnit> UnitTree()
		{
			return this.Units.SelectMany( unit => unit.UnitTree() ).Prepend( this );
		}

		public void WriteSdkObject( TypeCache typeCache, JsonWriter writer, bool option )
		{
			var sdkTypeName = this.GetSdkTypeName()
				?? throw new InvalidOperationException( $"No code generation for {this.GetType().Name} '{this.Name}'." );

			writer.WriteStartObject();
			writer.WritePropertyName( "$Type" );
			writer.WriteValue( sdkTypeName );
			foreach( var property in this.Properties.Properties().Where( p => p.Name != "$Type" && p.Name != "Units" ) )
				property.WriteTo( writer );
			writer.WriteEndObject();
		}
	}

	/// <summary>
	/// An open project file.
	/// </summary>
	public class Database
	{
		public static TypeCache TypeCache { get; } = new TypeCache();

		private readonly JObject root;

		private Database( JObject root )
		{
			this.root = root;
		}

		/// <summary>
		/// Reads the project file at path and runs action on it.
		/// </summary>
		public static T Do<T>( string path, bool option, Func<Database, T> action )
		{
			return action( new Database( JObject.Parse( File.ReadAllText( path ) ) ) );
		}

		/// <summary>
		/// Builds the unit tree from the file.
		/// </summary>
		public T Load<T>() where T : StorageUnit
		{
			return (T)Build( this.root, null );
		}

		private static StorageUnit Build( JObject properties, StorageUnit container )
		{
			var unit = (StorageUnit)Activator.CreateInstance( TypeCache.GetUnitType( (string)properties["$Type"] ) );
			unit.Properties = properties;
			unit.StorageContainer = container ?? unit;
			foreach( JObject child in properties["Units"] ?? new JArray() )
				unit.Units.Add( Build( child, unit ) );
			return unit;
		}
	}
}
