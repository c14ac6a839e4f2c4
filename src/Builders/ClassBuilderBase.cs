using CodeGen;

namespace Builders;

/// <summary>
/// The base of class builders: TBuilder is the fluent interface the calls return, TValue the
/// type argument of a generic class.
/// </summary>
internal abstract class ClassBuilderBase<TBuilder, TValue> : BuilderBase<TBuilder>
{
	protected ClassBuilderBase(BuilderContext context) : base(context)
	{
	}
}
