namespace SchemaGeneration
{
    /// <summary>
    /// Registered by App.Setup.ServiceRegistration; nothing resolves it.
    /// </summary>
    internal class InlineModelWriter : IInlineModelWriter
    {
    }
}
