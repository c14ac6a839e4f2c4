using App.Setup;

namespace SchemaGeneration
{
    /// <summary>
    /// Writes the Java method header of an operation.
    /// </summary>
    internal interface ISignatureGenerator
    {
        string GenerateSignature(ApiOperation operation);
    }
}
