/*
 * Holds the Java package name, a fixed default until SetPackageName replaces it.
 */
using Facades;

namespace CodeGen;

internal class PackageConfig : IPackageConfig
{
    private string _packageName = "com.evtenia.generated";

    public string GetPackageName() => _packageName;

    public void SetPackageName(string packageName) => _packageName = packageName;
}
