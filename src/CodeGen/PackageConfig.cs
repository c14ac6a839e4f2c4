using Facades;

namespace CodeGen;

internal class PackageConfig : IPackageConfig
{
    /// <summary>
    /// Default package for generated Java code unless replaced.
    /// </summary>
    public string PackageName { get; set; } = "com.evtenia.generated";
}
