using System;
using App.Descriptors;
using Facades;

namespace Converters
{
    /// <summary>
    /// Resolves a schema node to what it became in this run.
    /// </summary>
    internal interface IMemberResolver
    {
        MemberResolution Resolve(SchemaNode schema);

        /// <summary>
        /// The CLR type of a primitive node, which the engine writes as its Java type.
        /// </summary>
        Type ResolveType(SchemaNode schema);
    }
}
