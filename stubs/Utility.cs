// Stand-in for the modeler's library Zenranix.Modeler.Utility: only the members that mpr2json calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Zenranix.Modeler.Utility
{
	/// <summary>
	/// Marks a class that the program's start creates and hands to the constructors that need it.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class )]
	public class ServiceAttribute : Attribute
	{
	}

	/// <summary>
	/// Marks a parameter that must not be null.
	/// </summary>
	[AttributeUsage( AttributeTargets.Parameter )]
	public class NotNullAttribute : Attribute
	{
	}

	/// <summary>
	/// The outcome of a check: failed with an error message, or not.
	/// </summary>
	public class Result
	{
		public Result( string errorMessage = null )
		{
			this.ErrorMessage = errorMessage;
		}

		public bool Failed => this.ErrorMessage != null;

		public string ErrorMessage { get; }
	}

	/// <summary>
	/// A result that carries a value, or the error message and the exception that caused it.
	/// </summary>
	public class Result<T> : Result
	{
		public Result( T value )
		{
			this.Value = value;
		}

		public Result( string errorMessage, Exception exception ) : base( errorMessage )
		{
			this.Exception = exception;
		}

		public T Value { get; }

		public Exception Exception { get; }
	}

	/// <summary>
	/// File access limited to the allowed paths.
	/// </summary>
	public interface IFileSystem
	{
		void AddAllowedPath( string path );
		void RemoveAllowedPath( string path );
		bool DirectoryExists( string path );
		IEnumerable<string> GetFileSystemEntries( string path );
		void CreateDirectory( string path );
		Stream OpenNewFileForWriting( string path );
	}

	/// <summary>
	/// Works on the real file system and refuses any path outside the allowed ones.
	/// </summary>
	[Service]
	public class FileSystem : IFileSystem
	{
		private readonly List<string> allowedPaths = new List<string>();

		public void AddAllowedPath( string path )
		{
			this.allowedPaths.Add( Normalize( path ) );
		}

		public void RemoveAllowedPath( string path )
		{
			this.allowedPaths.Remove( Normalize( path ) );
		}

		public bool DirectoryExists( string path )
		{
			return Directory.Exists( this.Allowed( path ) );
		}

		public IEnumerable<string> GetFileSystemEntries( string path )
		{
			return Directory.GetFileSystemEntries( this.Allowed( path ) );
		}

		public void CreateDirectory( string path )
		{
			Directory.CreateDirectory( this.Allowed( path ) );
		}

		public Stream OpenNewFileForWriting( string path )
		{
			return File.Create( this.Allowed( path ) );
		}

		private string Allowed( string path )
		{
			var fullPath = Normalize( path );
			if( !this.allowedPaths.Any( allowed => fullPath == allowed || fullPath.StartsWith( allowed + Path.DirectorySeparatorChar ) ) )
				throw new UnauthorizedAccessException( $"Access to '{path}' is not allowed." );
			return fullPath;
		}

		private static string Normalize( string path )
		{
			return Path.TrimEndingDirectorySeparator( Path.GetFullPath( path ) );
		}
	}
}
