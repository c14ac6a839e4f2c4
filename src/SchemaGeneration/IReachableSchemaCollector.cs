/*
 * Builds an ApiModel from the type registry and extracted operation contexts.
 */
using System.Collections.Generic;
using Facades;

namespace SchemaGeneration
{
    internal interface IReachableSchemaCollector
    {
        ApiModel Collect(TypeRegistry typeRegistry, List<OperationContext> actions);
    }
}
