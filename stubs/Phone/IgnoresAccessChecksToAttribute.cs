// Read by the runtime: an assembly that carries it may reach the named assembly's internals.
namespace System.Runtime.CompilerServices
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class IgnoresAccessChecksToAttribute(string assemblyName) : Attribute
	{
		public string AssemblyName { get; } = assemblyName;
	}
}
