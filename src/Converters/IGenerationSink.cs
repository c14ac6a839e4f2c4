using System.Collections.Generic;
using Builders;
using Facades;

namespace Converters
{
    /// <summary>
    /// Writes the members of a recursive union straight from its schema, as type arguments and the
    /// template arguments they are bound to.
    /// </summary>
    internal interface IGenerationSink
    {
        void SetArrayTypeBuilder(IGenerationContext generationContext);

        void AppendUnionMembers(SchemaNode schema, List<string> typeArguments, Dictionary<string, object> templateArguments);
    }
}
