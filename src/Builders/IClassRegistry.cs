using Converters;

namespace Builders;

/// <summary>
/// Collects classes made from CLR types.
/// </summary>
internal interface IClassRegistry<out T>
{
	void AddClass(Type classType, Action<ClassDefinition> configure, out ClassOutput output);
}
