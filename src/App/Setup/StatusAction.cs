namespace App.Setup
{
    /// <summary>
    /// What a client does for a response status: ignore it (no body, no exception), throw, or
    /// return an error response.
    /// </summary>
    internal enum StatusAction
    {
        Ignore,
        Throw,
        ReturnError
    }
}
