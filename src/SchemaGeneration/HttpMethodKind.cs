/*
 * Lists eight HTTP methods as enum members, from GET through TRACE.
 */
namespace SchemaGeneration
{
    internal enum HttpMethodKind
    {
        GET,
        POST,
        PUT,
        DELETE,
        PATCH,
        HEAD,
        OPTIONS,
        TRACE
    }
}
