namespace Builders;

/// <summary>
/// A generic builder that takes constraints on its type parameters.
/// </summary>
internal interface IGenericConstraint<TBuilder, TValue>
{
}
