/*
 * Checks how inline property schemas are modelled by three routes: full Java generation read back
 * from disk, OpenApiLoader.LoadFromContent, and SchemaTypeVisitor driven by hand. The last two
 * assert the same facts about defaults, map value types and union members. The visitor route takes
 * its TypeRegistry and resolvers from a ServiceProvider filled by
 * ServiceRegistry.RegisterServices, then reads the nodes back from that registry.
 */
using EvteNia.Java.OpenApi.Spring;
using Facades;
using Microsoft.OpenApi.Readers;
using SchemaGeneration;
using SimpleServiceProvider;

namespace EvteNia.Tests;

/// <summary>
/// The model the object converters build from inline property schemas: the names of inline
/// objects, unions and union array members, defaults as text and the value type of a list of maps.
/// </summary>
public sealed class SchemaGenerationTests : IDisposable
{
    /// <summary>
    /// Owner and Shop both have an inline "address" of different shapes and a "pet" union over
    /// different members, so the generated names must tell them apart.
    /// </summary>
    private const string Spec = """
        openapi: 3.0.1
        info: { title: Owners, version: '1' }
        paths:
          /owners:
            get:
              tags: [owners]
              operationId: getOwner
              responses:
                '200': { description: ok, content: { application/json: { schema: { $ref: '#/components/schemas/Owner' } } } }
          /shops:
            get:
              tags: [owners]
              operationId: getShop
              responses:
                '200': { description: ok, content: { application/json: { schema: { $ref: '#/components/schemas/Shop' } } } }
        components:
          schemas:
            Cat: { type: object, properties: { meow: { type: string } } }
            Dog: { type: object, properties: { bark: { type: string } } }
            Fish: { type: object, properties: { fin: { type: string } } }
            Day: { type: string, format: date, enum: ['2020-01-02'] }
            Owner:
              type: object
              properties:
                name: { type: string, default: fred }
                age: { type: integer, default: 3 }
                address: { type: object, properties: { street: { type: string } } }
                tallies: { type: array, items: { type: object, additionalProperties: { type: integer } } }
                pet: { oneOf: [ { $ref: '#/components/schemas/Cat' }, { $ref: '#/components/schemas/Dog' } ] }
                mixed: { oneOf: [ { type: string }, { type: array, items: { type: string } } ] }
            Shop:
              type: object
              properties:
                address: { type: object, properties: { zip: { type: integer } } }
                pet: { oneOf: [ { $ref: '#/components/schemas/Fish' }, { $ref: '#/components/schemas/Dog' } ] }
                other: { oneOf: [ { type: integer }, { type: array, items: { $ref: '#/components/schemas/Cat' } } ] }
                day: { $ref: '#/components/schemas/Day' }
        """;

    private readonly string _destination = Path.Combine(Path.GetTempPath(), "evtenia-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        if (Directory.Exists(_destination))
            Directory.Delete(_destination, true);
    }

    /// <summary>
    /// Two untitled inline objects of different shapes under one property name stay two classes.
    /// </summary>
    [Fact]
    public void InlineObjectsAndDateEnumsAreWrittenAsDeclared()
    {
        // With options left null the default settings apply.
        OpenApiJavaSpringGeneration.Setup(Spec, _destination, "com.example.api", null).Execute();
        string Read(string type) => File.ReadAllText(Path.Combine(_destination, "com/example/api", type + ".java"));

        // The untitled inline object is named from its property plus the inline object's own
        // property, so Owner's gives AddressWithStreet and Shop's gives AddressWithZip.
        Assert.Contains("    AddressWithStreet address,\n", Read("Owner"));
        Assert.Contains("    AddressWithZip address,\n", Read("Shop"));
        Assert.Contains("    Integer zip\n", Read("AddressWithZip"));
        // The date-format enum value stays as its literal text in @JsonProperty.
        Assert.Contains("@JsonProperty(\"2020-01-02\")", Read("Day"));
    }

    [Fact]
    public void PropertiesKeepDefaultsMapValuesAndTheirOwnUnions()
    {
        // Builds the model only and writes no files.
        var model = OpenApiLoader.LoadFromContent(Spec);
        SchemaNode Node(string key) => model.Schemas.First(s => s.Key == key);
        var owner = Node("#/components/schemas/Owner").Object!.Properties;
        var shop = Node("#/components/schemas/Shop").Object!.Properties;

        // Defaults come back as text, so the integer default 3 reads as "3".
        Assert.Equal("fred", owner["name"].DefaultValue());
        Assert.Equal("3", owner["age"].DefaultValue());
        // For an array of maps, ValueType gives the map's value type, "integer".
        Assert.Equal("integer", owner["tallies"].ValueType());
        // A union property's TypeName is the key of a separate union node, whose members keep the
        // oneOf order.
        Assert.Equal(new[] { "#/components/schemas/Fish", "#/components/schemas/Dog" }, Node(shop["pet"].TypeName()!).Union!.MemberTypes);
        // Member 1 of "mixed" is an array node. A primitive item type is named plainly, as
        // "string", while a $ref item is named by its full key, as for Cat below.
        Assert.Equal("string", Node(Node(owner["mixed"].TypeName()!).Union!.MemberTypes[1]).Array!.ItemTypeName);
        Assert.Equal("#/components/schemas/Cat", Node(Node(shop["other"].TypeName()!).Union!.MemberTypes[1]).Array!.ItemTypeName);
    }

    /// <summary>
    /// SchemaTypeVisitor is on no path from the entry, so it is called directly.
    /// </summary>
    [Fact]
    public void SchemaTypeVisitorBuildsTheSameModel()
    {
        // The visitor writes into the registry it is given, so results are read from that same
        // registry instance.
        var services = new ServiceProvider();
        ServiceRegistry.RegisterServices(services);
        var registry = services.Get<TypeRegistry>();
        var visitor = new SchemaTypeVisitor(registry, services.Get<ISchemaKindResolver>(), services.Get<ITypeNameResolver>());
        // The parse diagnostics are discarded.
        var schemas = new OpenApiStringReader().Read(Spec, out _).Components.Schemas;
        // Only Owner and Shop are visited. Their inline and union nodes are registered under the
        // keys their properties report.
        visitor.Visit("#/components/schemas/Owner", schemas["Owner"]);
        visitor.Visit("#/components/schemas/Shop", schemas["Shop"]);
        var owner = registry.Get("#/components/schemas/Owner").Object!.Properties;
        var shop = registry.Get("#/components/schemas/Shop").Object!.Properties;

        Assert.Equal("fred", owner["name"].DefaultValue());
        Assert.Equal("3", owner["age"].DefaultValue());
        Assert.Equal("integer", owner["tallies"].ValueType());
        // Shop's inline address node holds exactly one property, "zip".
        Assert.Equal("zip", registry.Get(shop["address"].TypeName()!).Object!.Properties.Keys.Single());
        Assert.Equal(new[] { "#/components/schemas/Fish", "#/components/schemas/Dog" }, registry.Get(shop["pet"].TypeName()!).Union!.MemberTypes);
        Assert.Equal("string", registry.Get(registry.Get(owner["mixed"].TypeName()!).Union!.MemberTypes[1]).Array!.ItemTypeName);
    }
}
