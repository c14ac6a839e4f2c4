using Builders;
using Converters;

namespace CodeGen;

/// <summary>
/// The base of the document's builders: each holds the context of the type it builds, and its
/// fluent calls write into that context and return the builder as T.
/// </summary>
internal abstract class BuilderBase<T>
{
	protected BuilderBase(BuilderContext context)
	{
		Context = context;
	}

	public BuilderContext Context { get; }

	public T Configure(Action<ReferenceContext> configure)
	{
		configure(new ReferenceContext(Context));
		return Self;
	}

	public T Configure(Action<IClassBody> configure)
	{
		configure(Context);
		return Self;
	}

	public T Configure(Action<IAnnotationSink> configure)
	{
		configure(Context);
		return Self;
	}

	/// <summary>
	/// Type parameters belong to generic component types, which the document does not write.
	/// </summary>
	public T Configure(Action<ITypeNameWriter> configure)
	{
		throw new NotSupportedException("Generic component types are not written.");
	}

	private T Self => (T)(object)this;
}
