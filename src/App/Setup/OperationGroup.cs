/*
 * A named list of API operations; both properties start empty, not null.
 */
using System.Collections.Generic;

namespace App.Setup;

internal class OperationGroup
{
    public string Name { get; set; } = string.Empty;

    public List<ApiOperation> Operations { get; set; } = new List<ApiOperation>();
}
