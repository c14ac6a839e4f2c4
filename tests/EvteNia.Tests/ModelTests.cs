/*
 * Runs the whole Java Spring generation on an inline spec into a temporary directory that belongs
 * to this test instance, then asserts on exact text fragments of one generated file. Generate
 * wraps Setup(...).Execute() and reads the result back, and each call regenerates everything into
 * the same directory. Dispose deletes that directory. One test instead drives OperationEnricher
 * directly over a hand-built ConversionContext to check how the shared outputs are attached.
 */
using System.Globalization;
using App.Descriptors;
using Builders;
using CodeGen;
using Converters;
using EvteNia.Java.OpenApi.Spring;
using EvteNia.Java.OpenApi.Spring.Options.Fluent;
using Facades;

namespace EvteNia.Tests;

/// <summary>
/// Setup(...).Execute() writes a Java model class per object schema and a Java enum per string
/// enum schema, shaped by the Java options: records or classes, Lombok, validation annotations
/// and Javadoc.
/// </summary>
public sealed class ModelTests : IDisposable
{
    /// <summary>
    /// Item covers each primitive format, string and $ref arrays and maps, a $ref to an enum,
    /// validation constraints, and "unit-price", which is not a Java identifier. Dog is an allOf
    /// over a $ref base and an inline object.
    /// </summary>
    private const string Spec = """
        openapi: 3.0.1
        info: { title: Shop, version: '1' }
        paths:
          /items/{id}:
            get:
              tags: [items]
              operationId: getItem
              parameters:
                - { name: id, in: path, required: true, schema: { type: string } }
              responses:
                '200':
                  description: ok
                  content: { application/json: { schema: { $ref: '#/components/schemas/Item' } } }
        components:
          schemas:
            Status: { type: string, enum: [in-stock, sold] }
            Tag: { type: object, properties: { label: { type: string } } }
            Item:
              type: object
              required: [name]
              properties:
                name: { type: string, minLength: 1, maxLength: 20, pattern: '^[a-z]+$', description: The item's name. }
                count: { type: integer, minimum: -5, maximum: 10 }
                total: { type: integer, format: int64 }
                price: { type: number }
                ratio: { type: number, format: float }
                active: { type: boolean }
                born: { type: string, format: date }
                at: { type: string, format: date-time }
                tags: { type: array, items: { type: string } }
                children: { type: array, items: { $ref: '#/components/schemas/Tag' } }
                attrs: { type: object, additionalProperties: { type: integer } }
                byLabel: { type: object, additionalProperties: { $ref: '#/components/schemas/Tag' } }
                tag: { $ref: '#/components/schemas/Tag' }
                status: { $ref: '#/components/schemas/Status' }
                unit-price: { type: number, format: double }
            Animal: { type: object, properties: { name: { type: string } } }
            Dog:
              allOf:
                - $ref: '#/components/schemas/Animal'
                - type: object
                  properties: { barks: { type: boolean } }
        """;

    /// <summary>
    /// xUnit creates a new test class instance for each test, so every test gets its own output
    /// directory.
    /// </summary>
    private readonly string _destination = Path.Combine(Path.GetTempPath(), "evtenia-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        if (Directory.Exists(_destination))
            Directory.Delete(_destination, true);
    }

    /// <summary>
    /// Writes the package "com.example.api" and reads type + ".java" from folder, which defaults to
    /// that package's path. With options left null the defaults apply, and they produce records, as
    /// the first test shows.
    /// </summary>
    private string Generate(string type, Action<IOpenApiJavaSpringFluentOptions>? options = null, string folder = "com/example/api")
    {
        OpenApiJavaSpringGeneration.Setup(Spec, _destination, "com.example.api", options).Execute();
        return File.ReadAllText(Path.Combine(_destination, folder, type + ".java"));
    }

    [Fact]
    public void EachPropertyGetsAFieldOfItsType()
    {
        var item = Generate("Item");

        // Generated files use "\n" line endings, and every expected string depends on that.
        Assert.StartsWith("package com.example.api;\n", item);
        // The imports come out in alphabetical order, one per line.
        Assert.Contains("import java.time.LocalDate;\nimport java.time.LocalDateTime;\nimport java.util.List;\nimport java.util.Map;\n", item);
        Assert.Contains("public record Item(\n", item);
        foreach (var component in new[]
                 {
                     "Integer count", "Long total", "Double price", "Float ratio", "Boolean active", "LocalDate born",
                     "LocalDateTime at", "List<String> tags", "List<Tag> children", "Map<String, Integer> attrs",
                     "Map<String, Tag> byLabel", "Tag tag", "Status status", "@JsonProperty(\"unit-price\") Double unitPrice"
                 })
            Assert.Contains(" " + component, item);
        // Tag.java is written too because Item refers to Tag. The exact text fixes the four-space
        // indent and the record layout.
        Assert.Contains("public record Tag(\n    String label\n) {\n}\n", File.ReadAllText(Path.Combine(_destination, "com/example/api/Tag.java")));
    }

    [Fact]
    public void AStringEnumBecomesAJavaEnumThatKeepsItsValues()
    {
        var status = Generate("Status");

        // Exact equality means the file holds nothing else. Constants are upper case with "-"
        // turned into "_", for example "in-stock" becomes IN_STOCK, and @JsonProperty keeps the
        // original value.
        Assert.Equal(
            "package com.example.api;\n\nimport com.fasterxml.jackson.annotation.JsonProperty;\n\n" +
            "public enum Status {\n    @JsonProperty(\"in-stock\") IN_STOCK,\n    @JsonProperty(\"sold\") SOLD\n}\n", status);
    }

    /// <summary>
    /// Swedish writes a minus sign that Java does not read as one.
    /// </summary>
    [Fact]
    public void RequiredAndConstraintsGiveValidationAnnotations()
    {
        // The current culture is saved and restored in finally so that later code on this thread
        // is not affected. The asserted "@Min(-5)" uses an ASCII hyphen-minus, so the generator
        // must not format numbers with the current culture.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("sv-SE");
        try
        {
            // POJOs are chosen so that the annotations sit on separate field declarations.
            var item = Generate("Item", o => o.WithJavaOptions(j => j.WithValidationAnnotations().WithPojosForModels()));

            Assert.Contains("import jakarta.validation.constraints.NotNull;\n", item);
            // For example, minLength 1 and maxLength 20 merge into one @Size, and the required
            // "name" gets @NotNull.
            Assert.Contains("    @NotNull\n    @Size(min = 1, max = 20)\n    @Pattern(regexp = \"^[a-z]+$\")\n    public String name;\n", item);
            Assert.Contains("    @Min(-5)\n    @Max(10)\n    public Integer count;\n", item);
            Assert.Contains("\n    public Long total;\n", item);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void RecordsClassesAndLombok()
    {
        // The three Generate calls all rewrite Tag.java into the same directory, and each one is
        // read straight after it is written.
        Assert.Contains("public record Tag(\n", Generate("Tag", o => o.WithJavaOptions(j => j.WithRecordsForModels())));

        Assert.Contains("\npublic class Tag {\n    public String label;\n}\n", Generate("Tag", o => o.WithJavaOptions(j => j.WithPojosForModels())));

        var lombok = Generate("Tag", o => o.WithJavaOptions(j => j.WithLombok()));
        Assert.Contains("import lombok.Data;\n", lombok);
        // Lombok turns the model into a class with three annotations instead of a record.
        Assert.Contains("@Data\n@NoArgsConstructor\n@AllArgsConstructor\npublic class Tag {\n", lombok);
    }

    [Fact]
    public void DocumentationWritesTheDescriptionsAsJavadoc()
    {
        var item = Generate("Item", o => o.WithJavaOptions(j => j.WithDocumentation().WithPojosForModels()));

        // The Javadoc sits directly above the field's annotations.
        Assert.Contains("    /**\n     * The item's name.\n     */\n    @NotNull\n", item);
        // Only "name" has a description, so exactly one Javadoc block may appear.
        Assert.Single(item.Split("/**").Skip(1));
    }

    [Fact]
    public void AnAllOfWithARefBaseExtendsIt()
    {
        var dog = Generate("Dog", o => o.WithJavaOptions(j => j.WithPojosForModels()));

        // As a class, Dog extends the allOf's $ref base and declares only its own field.
        Assert.Contains("public class Dog extends Animal {\n    public Boolean barks;\n}\n", dog);

        // A record cannot extend a class, so it holds the base's fields.
        Assert.Contains("public record Dog(\n    Boolean barks,\n    String name\n) {\n}\n", Generate("Dog"));
    }

    /// <summary>
    /// The shared files (named maps, unions) are attached to a model class once each.
    /// </summary>
    [Fact]
    public void EachSharedFileIsAttachedToAModelClassOnce()
    {
        // Two separate outputs let the assertion tell primary from secondary by reference.
        var context = new ConversionContext { PrimaryOutput = new FileOutput(new OutputSettings()), SecondaryOutput = new FileOutput(new OutputSettings()) };
        var body = new BuilderContext();
        // One type definition and one schema under the same key give the enricher exactly one
        // entry to process.
        context.TypeDefinitions["#/components/schemas/Tag"] = new StructBuilder(body);
        context.SchemaDefinitions["#/components/schemas/Tag"] = new SchemaNode();

        // NoMembers adds no members, so only the attachment of outputs to the builder context is
        // observed.
        new OperationEnricher(context, new NoMembers()).ProcessEntries();

        // Each output appears once, primary before secondary.
        Assert.Equal(new[] { context.PrimaryOutput, context.SecondaryOutput }, body.Outputs);
    }

    /// <summary>
    /// ISchemaEnricher that leaves every definition unchanged.
    /// </summary>
    private sealed class NoMembers : ISchemaEnricher
    {
        public void Enrich(ModelTypeDefinition definition, SchemaNode schema)
        {
        }
    }

    [Fact]
    public void TheClientsReferToTheGeneratedClasses()
    {
        // The Types callback renames Item to ItemDto. The Paths callback then sees the renamed
        // type name and moves that type into the "model" folder, which also becomes its
        // subpackage.
        var client = Generate("ItemsClient", o => o.WithNaming(n => n
            .Types(ctx => ctx.TypeName == "Item" ? "ItemDto" : ctx.TypeName)
            .Paths(ctx => ctx.TypeName == "ItemDto" ? "model" : ctx.Path)));

        // The client imports the renamed type from the subpackage and uses it as the return type.
        Assert.Contains("import com.example.api.model.ItemDto;\n", client);
        Assert.Contains("    public ItemDto getItem(String id)\n", client);
        Assert.StartsWith("package com.example.api.model;\n", File.ReadAllText(Path.Combine(_destination, "com/example/api/model/ItemDto.java")));
    }
}
