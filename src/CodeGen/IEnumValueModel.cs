namespace CodeGen;

/// <summary>
/// One enum constant.
/// </summary>
internal interface IEnumValueModel
{
    object? IntegerValue { get; }

    string Name { get; }

    bool IsLast { get; }
}
