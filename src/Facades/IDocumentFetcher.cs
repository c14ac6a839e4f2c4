namespace Facades;

/// <summary>
/// Downloads the text of a document from a web address.
/// </summary>
internal interface IDocumentFetcher
{
    Task<string> FetchContentAsync(string url);
}
