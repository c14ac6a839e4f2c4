using App.Descriptors;
using App.Services;
using Converters;

namespace Builders;

/// <summary>
/// The state one type's builders share while the document collects it: how the type is
/// declared, what it extends, its class annotations, its fields and the files it is written
/// with. The engine renders a model class from it.
/// </summary>
internal class BuilderContext : IAnnotationSink, IClassBody, IDeferredWriter<IClassBody>
{
	public bool IsRecord { get; private set; }

	public List<ModelDefinition> BaseTypes { get; } = new();

	public List<string> Annotations { get; } = new();

	/// <summary>
	/// Each field's type (a binding, a CLR type, Java text or a template), name, description and
	/// annotations, in the order they were added.
	/// </summary>
	public List<(object Type, string Name, string? Description, List<string> Annotations)> Fields { get; } = new();

	public List<FileOutput> Outputs { get; } = new();

	/// <summary>
	/// What PropertyMetadataBuilder matches the properties of a ModelType against; the builders
	/// write none of it.
	/// </summary>
	public List<PropertyOption> PropertyOptions { get; } = new();

	public List<PropertyDescriptor> PropertyDescriptors { get; } = new();

	public List<EntityPropertyOption> EntityProperties { get; } = new();

	public List<RelationPropertyOption> RelationProperties { get; } = new();

	public List<NavigationEntry> Navigations { get; } = new();

	public List<MemberAnnotationEntry> MemberAnnotations { get; } = new();

	public void UseRecord()
	{
		IsRecord = true;
	}

	public void Annotation(string annotation)
	{
		Annotations.Add(annotation);
	}

	public void AddOutput(FileOutput output)
	{
		Outputs.Add(output);
	}

	public void AddProperty(BindingInfo type, string name, bool? isNullable, bool isRequired, Action<AnnotationOptions>? configureComment, Action<IAnnotationTarget>? configure = null)
		=> AddField(type, name, null, configure);

	public void AddProperty(Type type, string name, bool? isNullable, bool isRequired, Action<AnnotationOptions>? configureComment, Action<IAnnotationTarget>? configure = null)
		=> AddField(type, name, null, configure);

	public void AddProperty(string type, string name, bool? isNullable, bool isRequired, Action<AnnotationOptions>? configureComment, Action<IAnnotationTarget>? configure = null)
		=> AddField(type, name, null, configure);

	public void AddProperty(string name, string template, Action<ITemplateParameters> bind, bool? isNullable, bool isRequired, Action<AnnotationOptions>? configureComment, Action<IAnnotationTarget>? configure = null)
	{
		var type = new ConvertedValue();
		type.AddTemplate(template, bind);
		AddField(type, name, null, configure);
	}

	public void AddProperty(Type keyType, BindingInfo valueType, string name, bool? isNullable, bool isRequired, Action<AnnotationOptions>? configureComment, Action<IAnnotationTarget>? configure)
		=> AddField(new DictionaryItemReference(keyType, valueType), name, null, configure);

	public void AddProperty(Type keyType, Type valueType, string name, bool? isNullable, bool isRequired, Action<AnnotationOptions>? configureComment, Action<IAnnotationTarget>? configure)
		=> AddField(new DictionaryItemReference(keyType, valueType), name, null, configure);

	public void AddProperty(BindingInfo type, string name, bool? isNullable, string? description, Action<AnnotationOptions>? configureComment, Action<IAnnotationTarget>? configure)
		=> AddField(type, name, description, configure);

	public void AddProperty(Type type, string name, bool? isNullable, string? description, Action<AnnotationOptions>? configureComment, Action<IAnnotationTarget>? configure)
		=> AddField(type, name, description, configure);

	private void AddField(object type, string name, string? description, Action<IAnnotationTarget>? configure)
	{
		var annotations = new AnnotationList();
		configure?.Invoke(annotations);
		Fields.Add((type, name, description, annotations));
	}

	private sealed class AnnotationList : List<string>, IAnnotationTarget
	{
		public void AddAnnotation(string annotation)
		{
			Add(annotation);
		}
	}
}
