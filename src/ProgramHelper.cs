using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Zenranix.Modeler.Utility;

namespace Zenranix.CommandLine.Shared
{
	/// <summary>
	/// Starts a command-line program: creates its [Service] classes, one instance of each, handing
	/// every constructor parameter the service that implements its type, and runs the program's
	/// entry service.
	/// </summary>
	internal static class ProgramHelper
	{
		private static readonly Type[] ServiceClasses = new[] { typeof(ProgramHelper).Assembly, typeof(ServiceAttribute).Assembly }
			.SelectMany( assembly => assembly.GetTypes() )
			.Where( type => type.GetCustomAttribute<ServiceAttribute>() != null )
			.ToArray();

		/// <summary>
		/// Returns the result of run as the exit code. An exception that escapes is printed and
		/// gives exit code 1.
		/// </summary>
		public static int InitializeAndRun<T>( Func<T, int> run )
		{
			try
			{
				return run( (T)Resolve( typeof(T), new Dictionary<Type, object>() ) );
			}
			catch( Exception e )
			{
				Console.WriteLine();
				Console.WriteLine( e.Message );
				return 1;
			}
		}

		private static object Resolve( Type type, IDictionary<Type, object> services )
		{
			var serviceClass = ServiceClasses.Single( service => type.IsAssignableFrom( service ) );
			if( !services.TryGetValue( serviceClass, out var instance ) )
			{
				var constructor = serviceClass.GetConstructors().Single();
				instance = constructor.Invoke( constructor.GetParameters().Select( parameter => Resolve( parameter.ParameterType, services ) ).ToArray() );
				services.Add( serviceClass, instance );
			}
			return instance;
		}
	}
}
