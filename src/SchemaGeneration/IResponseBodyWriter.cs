namespace SchemaGeneration
{
    /// <summary>
    /// Registered by App.Setup.ServiceRegistration; nothing resolves it.
    /// </summary>
    internal interface IResponseBodyWriter
    {
    }
}
