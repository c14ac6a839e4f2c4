namespace CodeGen;

/// <summary>
/// A file that takes the type templates it holds.
/// </summary>
internal interface IHandlerRegistry<T>
{
	T Configure(Action<IModuleOptions> configure);
}
