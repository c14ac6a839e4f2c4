namespace SchemaGeneration
{
    /// <summary>
    /// Registered by App.Setup.ServiceRegistration; OperationSignatureBuilder implements it.
    /// </summary>
    internal interface IResponseModelConverter
    {
    }
}
