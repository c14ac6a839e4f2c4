using System.Collections.Generic;

namespace App.Metadata;

/// <summary>
///     The rendered files of one run, keyed by their path under the destination (forward
///     slashes, for example "com/example/api/PetClient.java"), in the order the classes were added.
/// </summary>
internal class GenerationOutput
{
    public GenerationOutput(IReadOnlyDictionary<string, string> files)
    {
        Files = files;
    }

    public IReadOnlyDictionary<string, string> Files { get; }
}
