/*
 * Tests CodeGen pieces one by one. It checks that a webhook payload schema becomes a record
 * through a full Setup run, that AnnotationParser.Normalize strips comments and literals, and that
 * JavaDocFormatter.FormatBlockComment builds Javadoc. It also checks the class header and
 * interface rendering of the ICodeRenderer taken from the service container. The two private
 * records are minimal model values for that renderer.
 */
using CodeGen;
using EvteNia.Java.OpenApi.Spring;

namespace EvteNia.Tests;

/// <summary>
/// The CodeGen helpers: webhook payload schemas, source normalizing, Javadoc and class headers.
/// </summary>
public sealed class CodeGenTests : IDisposable
{
    private readonly string _destination = Path.Combine(Path.GetTempPath(), "evtenia-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        if (Directory.Exists(_destination))
            Directory.Delete(_destination, true);
    }

    /// <summary>
    /// A plain class model, neither interface nor abstract nor enum, with no generic parameters, so
    /// only the name and base type vary.
    /// </summary>
    private sealed record Header(string Name, string? BaseType) : IClassModel
    {
        public bool IsInterface => false;

        public bool IsAbstract => false;

        public bool IsEnum => false;

        public string? GenericTypeDeclarations => null;
    }

    /// <summary>
    /// An interface model with no base type, so only the interface flag and the listed types affect
    /// the rendering.
    /// </summary>
    private sealed record Inheritance(bool IsInterface, IEnumerable<string> InterfaceTypes) : IInterfaceModel
    {
        public string? BaseType => null;
    }

    [Fact]
    public void AWebhookRequestBodyObjectSchemaBecomesAModelClass()
    {
        // The document has no paths and only one x-webhooks entry, and the test expects the name
        // new-pet to give the record WebhookNewPetPayload.
        OpenApiJavaSpringGeneration.Setup("""
            openapi: 3.0.1
            info: { title: Shop, version: '1' }
            paths: {}
            x-webhooks:
              new-pet:
                post:
                  requestBody:
                    content:
                      application/json:
                        schema: { type: object, properties: { name: { type: string } } }
            """, _destination, "com.example.api").Execute();

        Assert.Contains("public record WebhookNewPetPayload(\n    String name\n)",
            File.ReadAllText(Path.Combine(_destination, "com/example/api/WebhookNewPetPayload.java")));
    }

    [Fact]
    public void NormalizeRemovesCommentsAndLiteralsOnly()
    {
        var parser = new AnnotationParser();

        // String literals are removed with their quotes, including one that contains //. The line
        // comment is removed, but the space in front of it stays.
        Assert.Equal("String url = ;\nint a = 1; \nString b = ;",
            parser.Normalize("String url = \"http://example.com\";\nint a = 1; // one\nString b = \"y\";"));
        Assert.Equal("char c = ;", parser.Normalize("char c = 'a';"));
    }

    [Fact]
    public void BlockCommentTurnsParamTagsIntoJavadoc()
    {
        // The summary becomes the Javadoc text and the param tag becomes an @param line, which is
        // expected without a leading asterisk.
        Assert.Equal("/**\n * The pet.\n@param id The id.\n */\n",
            new JavaDocFormatter().FormatBlockComment("<summary>The pet.</summary>\n<param name=\"id\">The id.</param>", ""));
    }

    [Fact]
    public void HeaderNamesTheClassAndInheritanceUsesJavaKeywords()
    {
        // A fresh container is filled by RegisterServices, and the renderer is resolved from it.
        var services = new SimpleServiceProvider.ServiceProvider();
        Facades.GeneratorFacade.RegisterServices(services);
        var renderer = services.Get<App.Metadata.ICodeRenderer>();

        // The base type Animal is not part of the rendered header.
        Assert.Equal("public class Dog", renderer.RenderClassHeader(new Header("Dog", "Animal")));
        Assert.Equal(" implements Named, Serializable", renderer.RenderInterfaces(new Inheritance(false, new[] { "Named", "Serializable" })));
        // A class implements the listed types, while an interface extends them.
        Assert.Equal(" extends Named", renderer.RenderInterfaces(new Inheritance(true, new[] { "Named" })));
    }
}
