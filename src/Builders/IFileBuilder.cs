using Converters;

namespace Builders;

/// <summary>
/// A builder whose class body takes content besides the members, such as the files the class is
/// written with.
/// </summary>
internal interface IFileBuilder<T>
{
	T Configure(Action<IClassBody> configure);
}
