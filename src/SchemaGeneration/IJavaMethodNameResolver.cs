namespace SchemaGeneration
{
    /// <summary>
    /// Registered by App.Setup.ServiceRegistration; MethodNameResolver implements it.
    /// </summary>
    internal interface IJavaMethodNameResolver
    {
    }
}
