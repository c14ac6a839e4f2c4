using App.Setup;
using Builders;

namespace SchemaGeneration
{
    /// <summary>
    /// Names the type placeholders of an operation's parameters and binds them.
    /// </summary>
    internal interface ITemplateReferenceService
    {
        void ApplyParameterNames(ApiOperation operation);

        void RegisterOperationReferences(ApiOperation operation, ITemplateParameters writer);
    }
}
