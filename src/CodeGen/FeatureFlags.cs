using App.Metadata;

namespace CodeGen;

/// <summary>
/// Fixed capability switches for Java output that the generator reads.
/// </summary>
internal class FeatureFlags : FeatureOptions
{
	public bool AllowsInheritance => true;

	/// <summary>
	/// A Java class extends one class at most.
	/// </summary>
	public bool EnableMultipleInheritance => false;

	/// <summary>
	/// Java code names a type by its simple name and imports it.
	/// </summary>
	public bool UseQualifiedNames => false;

	public bool UseCustomDefaults => false;

	public bool AllowsOverrides => true;

	public bool AllowsGenerics => true;

	public bool AllowsFinalFields => false;

	public bool AllowsStaticMembers => false;

	public bool AllowsAbstract => false;

	public bool AllowsVarargs => true;

	public bool AllowsDefaults => false;

	public bool AllowsAnnotations => true;

	public bool AllowsInnerClasses => false;
}
