namespace Facades;

/// <summary>
/// The base package of the generated Java code.
/// </summary>
internal interface IPackageConfig
{
	string GetPackageName();
}
