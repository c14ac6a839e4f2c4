using System.Collections.Generic;

namespace Converters
{
    /// <summary>
    /// Finds property names that several schemas share.
    /// </summary>
    internal interface IConflictChecker
    {
        bool HasDuplicateKeys(List<string> schemaNames);
    }
}
