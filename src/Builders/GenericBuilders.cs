/*
 * Declares builder classes for generic types that add no behavior of their own. Each one passes a
 * BuilderContext to its base constructor and takes its fluent API from the interfaces it lists,
 * with the builder interface as the type those calls return.
 */
using Facades;

namespace Builders;

internal class GenericBuilderBase<T> : GenericBuilderCore<IGenericBuilder<T>, T>, IGenericBuilder<T>, IGenericTypeBuilder<IGenericBuilder<T>, T>, IImportSetter<IGenericBuilder<T>>, IGenericConstraint<IGenericBuilder<T>, T>, IDocumented<IGenericBuilder<T>>, IConfigurable<IGenericBuilder<T>>, IFileBuilder<IGenericBuilder<T>>
{
	public GenericBuilderBase(BuilderContext context) : base(context)
	{
	}
}

internal class GenericCollectionBuilder<T> : ClassBuilderBase<IGenericCollectionBuilder<T>, T>, IGenericCollectionBuilder<T>, IGenericTypeBuilder<IGenericCollectionBuilder<T>, T>, IImportSetter<IGenericCollectionBuilder<T>>, IGenericConstraint<IGenericCollectionBuilder<T>, T>, IFieldSetter<IGenericCollectionBuilder<T>>, IDocumented<IGenericCollectionBuilder<T>>, IConfigurable<IGenericCollectionBuilder<T>>, IFileBuilder<IGenericCollectionBuilder<T>>
{
	public GenericCollectionBuilder(BuilderContext context) : base(context)
	{
	}
}

/// <summary>
/// The protected constructor means only subclasses create this core, and the constraint requires a
/// reference-type TBuilder that implements IGenericTypeBuilder over itself.
/// </summary>
internal class GenericBuilderCore<TBuilder, TValue> : ClassBuilderBase<TBuilder, TValue>
	where TBuilder : class, IGenericTypeBuilder<TBuilder, TValue>
{
	protected GenericBuilderCore(BuilderContext context) : base(context)
	{
	}
}
