/*
 * Loads one YAML document through OpenApiLoader from three sources: a temporary file, the raw text
 * and a one-shot local HTTP server. It runs the same structural checks in AssertModel on each
 * resulting ApiModel. The remaining tests cover strict against lenient parsing, a missing file,
 * and the operation and header filters passed through OperationFilters. Schemas are always looked
 * up by their full reference key through the Schema helper.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using App.Setup;
using Facades;
using SchemaGeneration;

namespace EvteNia.Tests;

/// <summary>
/// Loading a document into an ApiModel through OpenApiLoader: the sources, the links between
/// nodes, strict validation and the two filters.
/// </summary>
public class LoadingTests
{
    /// <summary>
    /// The document exercises array items, additionalProperties, a string enum, an allOf with a
    /// $ref base, a oneOf, all four parameter locations and a request body on an operation with no
    /// operationId. StrictModeRejectsAParseErrorThatLenientModeConverts edits the exact text "Tag:
    /// { type: object,". If that substring changes, the Replace does nothing and the test no longer
    /// injects an error.
    /// </summary>
    private const string Spec = """
        openapi: 3.0.1
        info: { title: Pets, version: '1' }
        paths:
          /pets/{id}:
            get:
              tags: [pets]
              operationId: getPet
              parameters:
                - { name: id, in: path, required: true, schema: { type: integer } }
                - { name: verbose, in: query, schema: { type: boolean } }
                - { name: X-Trace, in: header, schema: { type: string } }
                - { name: X-Tenant, in: header, required: true, schema: { type: string } }
              responses:
                '200':
                  description: ok
                  content:
                    application/json:
                      schema: { $ref: '#/components/schemas/Pet' }
          /owners:
            post:
              tags: [owners]
              requestBody:
                content:
                  application/json:
                    schema: { $ref: '#/components/schemas/Owner' }
              responses:
                '201':
                  description: created
                  content:
                    application/json:
                      schema: { $ref: '#/components/schemas/Contact' }
        components:
          schemas:
            Pet:
              type: object
              required: [name]
              properties:
                name: { type: string }
                tags: { type: array, items: { $ref: '#/components/schemas/Tag' } }
                status: { type: string, enum: [available, sold] }
                labels: { type: object, additionalProperties: { $ref: '#/components/schemas/Label' } }
            Tag: { type: object, properties: { name: { type: string } } }
            Label: { type: object, properties: { text: { type: string } } }
            Person: { type: object, properties: { name: { type: string } } }
            Owner:
              allOf:
                - $ref: '#/components/schemas/Person'
                - { type: object, properties: { pets: { type: integer } } }
            Contact:
              oneOf:
                - $ref: '#/components/schemas/Email'
                - $ref: '#/components/schemas/Phone'
            Email: { type: object, properties: { address: { type: string } } }
            Phone: { type: object, properties: { number: { type: string } } }
        """;

    /// <summary>
    /// Single throws when no key matches or when several do, so a missing schema fails the test at
    /// once instead of yielding null. Keys are full references such as "#/components/schemas/Pet".
    /// </summary>
    private static SchemaNode Schema(ApiModel model, string name) =>
        model.Schemas.Single(s => s.Key == "#/components/schemas/" + name);

    /// <summary>
    /// Assert.Same checks that each $ref resolves to the very SchemaNode instance listed in
    /// model.Schemas, not to an equal copy.
    /// </summary>
    private static void AssertModel(ApiModel model)
    {
        var pet = Schema(model, "Pet");
        var properties = pet.Object!.Properties;
        Assert.Same(Schema(model, "Tag"), properties["tags"].ItemSchema);
        Assert.Same(Schema(model, "Label"), properties["labels"].ValueSchema);
        var status = properties["status"].TypeSchema!;
        Assert.Equal(SchemaKind.Enum, status.Kind);
        Assert.Equal(new[] { "available", "sold" }, status.EnumDetails!.Values);
        Assert.Equal(new[] { "name" }, pet.Object.Required);

        var owner = Schema(model, "Owner");
        // In Owner's allOf, the $ref member becomes Composition.Extended, while the inline
        // member's "pets" property lands in Owner's own Object.Properties.
        Assert.Same(Schema(model, "Person"), owner.Composition!.Extended);
        Assert.Contains("pets", owner.Object!.Properties.Keys);

        var contact = Schema(model, "Contact");
        Assert.Equal(SchemaKind.Union, contact.Kind);
        // The union members keep the order of the oneOf list, Email then Phone.
        Assert.Equal(new[] { Schema(model, "Email"), Schema(model, "Phone") }, contact.Union!.Members);

        var getPet = model.Operations.Single(o => o.OperationId == "getPet");
        // The method is upper case and the service tag is the operation's tag, "pets".
        Assert.Equal(("GET", "/pets/{id}", "pets"), (getPet.HttpMethod, getPet.Path, getPet.ServiceTag));
        // Parameters keep their declaration order, including both header parameters.
        Assert.Equal(new[] { ParameterLocation.Path, ParameterLocation.Query, ParameterLocation.Header, ParameterLocation.Header },
            getPet.Parameters.Select(p => p.Location));
        // The inline primitive schema of "id" resolves to the node keyed "integer".
        Assert.Equal("integer", getPet.Parameters[0].ExplicitSchema.TypeSchema!.Key);
        Assert.Same(pet, getPet.Response!.ExplicitSchema.TypeSchema);

        // The operation without an operationId is named from its method and path.
        var addOwner = model.Operations.Single(o => o.Path == "/owners");
        Assert.Equal("postOwners", addOwner.OperationId);
        var body = Assert.Single(addOwner.Parameters);
        // The request body is turned into a single parameter of location Body, named "owner" for
        // the referenced Owner schema.
        Assert.Equal((ParameterLocation.Body, "owner"), (body.Location, body.Name));
        Assert.Same(owner, body.ExplicitSchema.TypeSchema);
        Assert.Same(contact, addOwner.Response!.ExplicitSchema.TypeSchema);
    }

    [Fact]
    public void LoadsFromFileTextAndUrl()
    {
        // A GUID file name keeps concurrent runs from sharing a file, and the finally block
        // removes the file even when an assertion fails.
        var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".yaml");
        File.WriteAllText(file, Spec);
        try
        {
            AssertModel(OpenApiLoader.LoadFromSource(file, false));
        }
        finally
        {
            File.Delete(file);
        }

        // The same call takes the YAML text itself instead of a path or URL.
        AssertModel(OpenApiLoader.LoadFromSource(Spec, false));

        // Binding port 0 makes the OS pick a free port. The probe is stopped straight away so that
        // HttpListener can claim that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using var server = new HttpListener();
        server.Prefixes.Add($"http://127.0.0.1:{port}/");
        server.Start();
        // Answers exactly one request on any path under the prefix with the document text, then
        // ends.
        var serving = Task.Run(() =>
        {
            var context = server.GetContext();
            var bytes = Encoding.UTF8.GetBytes(Spec);
            context.Response.OutputStream.Write(bytes);
            context.Response.Close();
        });
        AssertModel(OpenApiLoader.LoadFromSource($"http://127.0.0.1:{port}/openapi.yaml", false));
        // Waiting rethrows any failure from the serving task and makes sure it has finished before
        // the listener is disposed.
        serving.Wait();
    }

    [Fact]
    public void StrictModeRejectsAParseErrorThatLenientModeConverts()
    {
        // Adds an unknown key "colour" to the Tag schema.
        var broken = Spec.Replace("Tag: { type: object,", "Tag: { type: object, colour: red,");

        // With strict set to true, the parse error becomes an InvalidOperationException. With
        // false, the same text still yields a model that contains Tag.
        var error = Assert.Throws<InvalidOperationException>(() => OpenApiLoader.LoadFromSource(broken, true));
        Assert.Contains("parsing failed", error.Message);
        Assert.NotNull(Schema(OpenApiLoader.LoadFromSource(broken, false), "Tag"));
    }

    [Fact]
    public void AMissingYamlFileThrows()
    {
        // A relative path to a file that does not exist raises FileNotFoundException rather than
        // being parsed as YAML text.
        Assert.Throws<FileNotFoundException>(() => OpenApiLoader.LoadFromSource("missing/openapi.yaml", false));
    }

    [Fact]
    public void OperationFilterKeepsMatchingOperationsAndTheSchemasTheyReach()
    {
        var filters = new OperationFilters();
        filters.SetOperationFilter(o => o.OperationId == "getPet");

        // This overload takes OperationFilters in place of the strict flag.
        var model = OpenApiLoader.LoadFromSource(Spec, filters);

        Assert.Equal("getPet", Assert.Single(model.Operations).OperationId);
        var keys = model.Schemas.Select(s => s.Key).ToList();
        // Tag and Label are reached through Pet's properties from getPet, so they stay. Owner and
        // Contact are reachable only from the dropped POST /owners, so they go.
        Assert.Contains("#/components/schemas/Tag", keys);
        Assert.Contains("#/components/schemas/Label", keys);
        Assert.DoesNotContain("#/components/schemas/Owner", keys);
        Assert.DoesNotContain("#/components/schemas/Contact", keys);
    }

    [Fact]
    public void HeaderFilterDropsAHeaderAndKeepsTheOtherParameters()
    {
        var filters = new OperationFilters();
        // The header filter keeps each header for which the predicate returns true.
        filters.SetHeaderFilter(h => h.HeaderName != "X-Trace");

        var model = OpenApiLoader.LoadFromSource(Spec, filters);

        var getPet = model.Operations.Single(o => o.OperationId == "getPet");
        // Only X-Trace is removed; path, query and the other header stay in their original order.
        Assert.Equal(new[] { "id", "verbose", "X-Tenant" }, getPet.Parameters.Select(p => p.Name));
    }
}
