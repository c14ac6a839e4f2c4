using System.Net.Http;
using System.Threading.Tasks;
using Facades;

namespace SchemaGeneration
{
    /// <summary>
    /// Downloads a document with an HTTP GET; a status other than success throws.
    /// </summary>
    internal class DocumentFetcher : IDocumentFetcher
    {
        public async Task<string> FetchContentAsync(string url)
        {
            using var client = new HttpClient();
            using var response = await client.GetAsync(url).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        }
    }
}
