using System.Collections.Generic;
using App.Schemas;

namespace App.Metadata;

/// <summary>
/// A class to import, with the members to import from it when it ends with a wildcard.
/// </summary>
internal class ImportSource
{
    public string? ClassName { get; set; }

    public List<ImportModel>? Imports { get; set; }

    public List<string>? Using { get; set; }

    public bool EndsWithWildcard { get; set; }
}
