namespace SchemaGeneration
{
    /// <summary>
    /// Registered by App.Setup.ServiceRegistration; ParameterNameNormalizer implements it.
    /// </summary>
    internal interface IParameterTypeResolver
    {
    }
}
