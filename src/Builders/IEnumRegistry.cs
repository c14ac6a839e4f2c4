using CodeGen;
using Converters;

namespace Builders;

/// <summary>
/// Collects enums.
/// </summary>
internal interface IEnumRegistry<out T>
{
	/// <summary>
	/// Adds an enum written with the constants of the CLR enum type.
	/// </summary>
	void AddEnum(Type enumType, Action<EnumTypeDefinition> configure, out EnumOutput output);
}
