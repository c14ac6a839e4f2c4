using Builders;

namespace CodeGen;

/// <summary>
/// The base of builders whose members are written as templates.
/// </summary>
internal abstract class TemplateBuilderBase<T> : BuilderBase<T>
{
	protected TemplateBuilderBase(BuilderContext context) : base(context)
	{
	}
}
