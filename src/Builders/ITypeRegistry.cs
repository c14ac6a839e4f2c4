using App.Descriptors;
using Facades;

namespace Builders;

/// <summary>
/// Collects model types by name. T is the document; a document collects for any context type
/// it is.
/// </summary>
internal interface ITypeRegistry<out T>
{
	/// <summary>
	/// Adds a model class; configure fills its builder, and model is the handle a template binds.
	/// </summary>
	void AddType(string typeName, Action<ModelTypeDefinition> configure, out ModelDefinition model);
}
