/*
 * The constructor runs the full generation once per test into a temporary directory, and Read
 * returns a generated Java file from the package folder. oneOf and anyOf unions come out as empty
 * interfaces in UnionTypes.java, and a named map used in a union as an alias comment in
 * DictionaryTypes.java. Two tests bypass generation and call DescriptorBuilder, UnionTypeWriter
 * and TypeTemplateBuilder directly on a new ConversionContext.
 */
using App.Descriptors;
using Builders;
using Converters;
using EvteNia.Java.OpenApi.Spring;
using Facades;

namespace EvteNia.Tests;

/// <summary>
/// Setup(...).Execute() writes the oneOf/anyOf unions into UnionTypes.java and the named maps a
/// union refers to into DictionaryTypes.java, the way the union path writes them; whatever refers
/// to a union takes the union's type and whatever refers to a named map its Map type.
/// </summary>
public sealed class UnionTests : IDisposable
{
    /// <summary>
    /// Shape is a plain oneOf. Tree is an anyOf that recurses through Fork.left. Counts is a named
    /// map, and Tally mixes that map with a primitive.
    /// </summary>
    private const string Spec = """
        openapi: 3.0.1
        info: { title: Shapes, version: '1' }
        paths:
          /shapes/{id}:
            get:
              tags: [shapes]
              operationId: getShape
              parameters:
                - { name: id, in: path, required: true, schema: { type: string } }
              responses:
                '200':
                  description: ok
                  content: { application/json: { schema: { $ref: '#/components/schemas/Shape' } } }
        components:
          schemas:
            Circle: { type: object, properties: { radius: { type: number } } }
            Square: { type: object, properties: { side: { type: number } } }
            Shape:
              oneOf:
                - $ref: '#/components/schemas/Circle'
                - $ref: '#/components/schemas/Square'
            Drawing:
              type: object
              properties:
                shape: { $ref: '#/components/schemas/Shape' }
                shapes: { type: array, items: { $ref: '#/components/schemas/Shape' } }
                byName: { type: object, additionalProperties: { $ref: '#/components/schemas/Shape' } }
                counts: { $ref: '#/components/schemas/Counts' }
                tree: { $ref: '#/components/schemas/Tree' }
            Tree:
              anyOf:
                - $ref: '#/components/schemas/Circle'
                - $ref: '#/components/schemas/Fork'
            Fork: { type: object, properties: { left: { $ref: '#/components/schemas/Tree' } } }
            Counts: { type: object, additionalProperties: { type: integer } }
            Tally:
              oneOf:
                - $ref: '#/components/schemas/Counts'
                - { type: integer }
        """;

    private readonly string _destination = Path.Combine(Path.GetTempPath(), "evtenia-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// xUnit creates a new instance for each test, so the generation reruns for every test into a
    /// fresh directory.
    /// </summary>
    public UnionTests()
    {
        OpenApiJavaSpringGeneration.Setup(Spec, _destination, "com.example.api", null).Execute();
    }

    public void Dispose()
    {
        if (Directory.Exists(_destination))
            Directory.Delete(_destination, true);
    }

    private string Read(string type)
    {
        return File.ReadAllText(Path.Combine(_destination, "com/example/api", type + ".java"));
    }

    [Fact]
    public void AOneOfIsAUnionTypeThatItsPropertiesAndResultsHave()
    {
        // The union becomes an empty package-private interface.
        Assert.Contains("\ninterface Shape { }\n", Read("UnionTypes"));

        var drawing = Read("Drawing");
        foreach (var component in new[] { "Shape shape,", "List<Shape> shapes,", "Map<String, Shape> byName," })
            Assert.Contains("    " + component + "\n", drawing);
        // The client method returns the union type directly.
        Assert.Contains("    public Shape getShape(String id)\n", Read("ShapesClient"));
    }

    /// <summary>
    /// A member bound only under its key takes that binding; a number member of a recursive union
    /// is a double, as a number is elsewhere.
    /// </summary>
    [Fact]
    public void AUnionMemberTakesItsBindingOrItsPrimitiveType()
    {
        var context = new ConversionContext();
        var page = new SchemaNode { Key = "#/components/schemas/Page", Name = "Page", Kind = SchemaKind.Object };
        // A binding is registered under the node's key before the descriptor is built.
        context.SchemaValues[page.Key] = new BindingInfo();
        var descriptor = new DescriptorBuilder(new OperationTypeResolver(context, new TypeResolver()), context, null!, null!).Build(page);
        // The descriptor hands back that very BindingInfo instance, not a copy.
        Assert.Same(context.SchemaValues[page.Key], descriptor.GetBinding());

        var number = new SchemaNode { Key = "number", Name = "number", Kind = SchemaKind.Primitive };
        var arguments = new Dictionary<string, object>();
        // Arguments are keyed "$ref" plus the member index, so a single member lands under
        // "$ref0". A primitive "number" member maps to double.
        new UnionTypeWriter(context, null!).AppendUnionMembers(
            new SchemaNode { Kind = SchemaKind.Union, Union = new UnionDetails { Members = { number } } }, new List<string>(), arguments);
        Assert.Equal(typeof(double), arguments["$ref0"]);
    }

    [Fact]
    public void ARecursiveUnionIsMarkedAndItsPropertiesHaveIt()
    {
        var unions = Read("UnionTypes");

        Assert.StartsWith("package com.example.api;\n\n", unions);
        // Only Tree, which reaches itself through Fork, gets the circular-reference comment.
        Assert.Contains("\n// Circular reference detected in Tree\ninterface Tree { }\n", unions);
        Assert.DoesNotContain("detected in Shape", unions);
        // The recursive property inside Fork and the property in Drawing both use the Tree
        // interface.
        Assert.Contains("    Tree left\n", Read("Fork"));
        Assert.Contains("    Tree tree\n", Read("Drawing"));
    }

    [Fact]
    public void ANamedMapInAUnionIsAnAliasAndItsPropertiesAreMaps()
    {
        // Exact equality shows that DictionaryTypes.java holds only the alias comment for Counts
        // and declares no Java type.
        Assert.Equal("package com.example.api;\n\nimport java.util.Map;\n\n// Type alias: Counts = Map<String, Integer>\n",
            Read("DictionaryTypes"));
        Assert.Contains("\ninterface Tally { }\n", Read("UnionTypes"));
        // A property that refers to Counts is written as the Map type itself.
        Assert.Contains("    Map<String, Integer> counts,\n", Read("Drawing"));
    }

    [Fact]
    public void APrimitiveValueTypeIsBoundToThePlaceholder()
    {
        var integer = new SchemaNode { Key = "integer", Name = "integer", Kind = SchemaKind.Primitive };
        // ResolveTypeFor returns template text holding the "$type" placeholder and, through bind,
        // a callback that maps that placeholder to the CLR type.
        var text = new Converters.TypeTemplateBuilder(new ConversionContext(), new TypeResolver()).ResolveTypeFor(null!, integer, out var bind);
        var bindings = new CodeGen.FluentTypeOptions();
        // Applying the callback to a FluentTypeOptions records int for "$type", since the node is
        // an integer primitive.
        bind(bindings);

        Assert.Equal("$type", text);
        Assert.Equal(typeof(int), bindings.Entries["$type"]);
    }
}
