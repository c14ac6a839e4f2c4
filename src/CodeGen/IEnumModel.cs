namespace CodeGen;

/// <summary>
/// What an enum body is rendered from.
/// </summary>
internal interface IEnumModel
{
    IList<IEnumValueModel> Values { get; }

    Type EnumType { get; }

    string? GenericArgs { get; }
}
