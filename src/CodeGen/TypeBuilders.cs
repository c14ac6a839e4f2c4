/*
 * Declares concrete builders for projects, modules, classes, interfaces, enums, records, structs,
 * attributes, methods and properties. Each one only forwards its BuilderContext to a generic base.
 * What it offers, such as fields, imports, documentation or a body, comes from that base and the
 * interfaces it lists. The generic argument given to the base and to each interface is the type
 * that fluent calls return, which keeps a chain on the same builder.
 */
using Builders;
using Facades;

namespace CodeGen;

/// <summary>
/// Alongside the shared configuration interfaces it implements IFluentConfigurable, which
/// ModuleBuilder also does and the type builders below do not.
/// </summary>
internal class ProjectBuilder : BuilderBase<IProjectBuilder>, IProjectBuilder, IConfigurable<IProjectBuilder>, IFluentConfigurable<IProjectBuilder>
{
	public ProjectBuilder(BuilderContext context) : base(context)
	{
	}
}

/// <summary>
/// Its base and interfaces are closed over EnumTypeDefinition rather than over a builder interface
/// of its own, so fluent calls on it return that type.
/// </summary>
internal class ModuleBuilder : BuilderBase<EnumTypeDefinition>, EnumTypeDefinition, IConfigurable<EnumTypeDefinition>, IFluentConfigurable<EnumTypeDefinition>
{
	public ModuleBuilder(BuilderContext context) : base(context)
	{
	}
}

internal class ClassBuilder : BuilderBase<IClassBuilder>, IClassBuilder, IStaticSetter<IClassBuilder>, IAttributeSetter<IClassBuilder>, IConfigurable<IClassBuilder>, IFileBuilder<IClassBuilder>, IMemberSetter<IClassBuilder>, IFieldSetter<IClassBuilder>, IEnumSetter<IClassBuilder>, IMethodSetter<IClassBuilder>, IDocumented<IClassBuilder>
{
	public ClassBuilder(BuilderContext context) : base(context)
	{
	}
}

/// <summary>
/// Combines field, import, require, visibility and method setters, and it is the only builder here
/// that implements IVisibilitySetter.
/// </summary>
internal class InterfaceBuilder : BuilderBase<IInterfaceBuilder>, IInterfaceBuilder, IFieldBuilder<IInterfaceBuilder>, IImportSetter<IInterfaceBuilder>, IRequireSetter<IInterfaceBuilder>, IFieldSetter<IInterfaceBuilder>, IEnumSetter<IInterfaceBuilder>, IVisibilitySetter<IInterfaceBuilder>, IMethodSetter<IInterfaceBuilder>, IDocumented<IInterfaceBuilder>, IConfigurable<IInterfaceBuilder>, IFileBuilder<IInterfaceBuilder>
{
	public InterfaceBuilder(BuilderContext context) : base(context)
	{
	}
}

internal class EnumBuilder : BuilderBase<IEnumBuilder>, IEnumBuilder, IStaticSetter<IEnumBuilder>, IAttributeSetter<IEnumBuilder>, IConfigurable<IEnumBuilder>, IFileBuilder<IEnumBuilder>, IMemberSetter<IEnumBuilder>, IEnumSetter<IEnumBuilder>
{
	public EnumBuilder(BuilderContext context) : base(context)
	{
	}
}

internal class RecordBuilder : BuilderBase<IRecordBuilder>, IRecordBuilder, IFieldBuilder<IRecordBuilder>, IImportSetter<IRecordBuilder>, IRequireSetter<IRecordBuilder>, IEnumSetter<IRecordBuilder>, IDocumented<IRecordBuilder>, IConfigurable<IRecordBuilder>, IFileBuilder<IRecordBuilder>
{
	public RecordBuilder(BuilderContext context) : base(context)
	{
	}
}

/// <summary>
/// Its fluent calls return ModelTypeDefinition.
/// </summary>
internal class StructBuilder : BuilderBase<ModelTypeDefinition>, ModelTypeDefinition, IStaticSetter<ModelTypeDefinition>, IAttributeSetter<ModelTypeDefinition>, IConfigurable<ModelTypeDefinition>, IFileBuilder<ModelTypeDefinition>, IMemberSetter<ModelTypeDefinition>, IDocumented<ModelTypeDefinition>
{
	public StructBuilder(BuilderContext context) : base(context)
	{
	}
}

internal class AttributeBuilder : BuilderBase<IAttributeBuilder>, IAttributeBuilder, IFieldBuilder<IAttributeBuilder>, IImportSetter<IAttributeBuilder>, IRequireSetter<IAttributeBuilder>, IDocumented<IAttributeBuilder>, IConfigurable<IAttributeBuilder>, IFileBuilder<IAttributeBuilder>
{
	public AttributeBuilder(BuilderContext context) : base(context)
	{
	}
}

/// <summary>
/// The only builder here derived from TemplateBuilderBase, and the only one implementing
/// IBodySetter.
/// </summary>
internal class MethodBuilder : TemplateBuilderBase<IMethodBuilder>, IMethodBuilder, IStaticSetter<IMethodBuilder>, IAttributeSetter<IMethodBuilder>, IConfigurable<IMethodBuilder>, IFileBuilder<IMethodBuilder>, IMemberSetter<IMethodBuilder>, IFieldSetter<IMethodBuilder>, IBodySetter<IMethodBuilder>, IDocumented<IMethodBuilder>
{
	public MethodBuilder(BuilderContext context) : base(context)
	{
	}
}

internal class PropertyBuilder : BuilderBase<IPropertyBuilder>, IPropertyBuilder, IFieldBuilder<IPropertyBuilder>, IImportSetter<IPropertyBuilder>, IRequireSetter<IPropertyBuilder>, IFieldSetter<IPropertyBuilder>, IDocumented<IPropertyBuilder>, IConfigurable<IPropertyBuilder>, IFileBuilder<IPropertyBuilder>
{
	public PropertyBuilder(BuilderContext context) : base(context)
	{
	}
}
