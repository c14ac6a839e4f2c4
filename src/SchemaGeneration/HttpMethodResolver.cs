/*
 * An IHttpMethodResolver implementation; it declares no members.
 */
namespace SchemaGeneration
{
    internal class HttpMethodResolver : IHttpMethodResolver
    {
    }
}
