namespace CodeGen;

/// <summary>
/// A parameter named after its .NET type.
/// </summary>
internal interface IParameterModel
{
    string DotNetType { get; }
}
