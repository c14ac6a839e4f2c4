using System.Collections.Generic;
using Builders;
using Facades;

namespace Converters
{
    /// <summary>
    /// Adds a model class shell to the document for each object schema.
    /// </summary>
    internal interface ISchemaExtractor
    {
        void Extract(IGenerationContext definition, List<SchemaNode> extractedTypes);
    }
}
