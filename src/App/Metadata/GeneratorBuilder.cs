namespace App.Metadata;

/// <summary>
///     Renders a document without writing it.
/// </summary>
internal interface GeneratorBuilder
{
    void Generate(out GenerationOutput output);
}
