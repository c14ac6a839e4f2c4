/*
 * Drives GeneratorFacade over documents built in code. It checks the Java written under the
 * package folder, the in-memory output, naming rules, write modes, cleaning, logging and the
 * ConversionContext caches. PetDocument builds a Pet model and a PetClient whose lines use
 * placeholders bound to Pet and to Guid. Generate writes into a per-instance temporary folder,
 * which Dispose removes, and returns the client's text.
 */
using App.Bindings;
using App.Descriptors;
using App.Options;
using Builders;
using CodeGen;
using Converters;
using EvteNia.Core.Options.Fluent;
using EvteNia.Java.OpenApi.Spring;
using Facades;

namespace EvteNia.Tests;

/// <summary>
/// The engine: a document's classes rendered as Java and written under the package path, with
/// the naming, file management and diagnostics options.
/// </summary>
public sealed class EngineTests : IDisposable
{
    /// <summary>
    /// The client's path relative to the destination, shared by Generate and by the write-mode and
    /// cleaning tests.
    /// </summary>
    private const string ClientFile = "com/example/api/PetClient.java";

    private readonly string _destination = Path.Combine(Path.GetTempPath(), "evtenia-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        if (Directory.Exists(_destination))
            Directory.Delete(_destination, true);
    }

    /// <summary>
    /// A model class and a client whose method refers to it through bound placeholders.
    /// </summary>
    private static ApiDocument PetDocument()
    {
        var document = GeneratorFactory.CreateGenerator();
        var pet = document.AddClass("Pet", file => file.WithBody(scope => scope.AddDataMember("private String name;")));
        document.AddClass("PetClient", file => file.WithBody(scope =>
        {
            scope.AddLine("import org.springframework.stereotype.Component;");
            scope.Annotation("@Component");
            scope.AddDataMember("private final RestClient restClient;");
            // The empty data member becomes the blank line after the restClient field in the
            // expected output.
            scope.AddDataMember("");
            // The placeholder $EvteNia.Class.TypeName resolves to the class's own name, PetClient.
            scope.AddDataMember("    public $EvteNia.Class.TypeName(@Value(\"${api.base-url}\") String baseUrl) {\n        this.restClient = null;\n    }\n");
            // $petType is bound to the Pet class and $petTypeId to Guid. They render as Pet and
            // UUID, and the UUID use is what brings in import java.util.UUID.
            scope.AddLine("\n    public $petType get($petTypeId id) {\n        return null;\n    }\n",
                writer => writer.AddReference("$petType", pet).AddType("$petTypeId", typeof(Guid)));
        }));
        return document;
    }

    private string Generate(ApiDocument document, Action<IOptions>? options = null)
    {
        GeneratorFacade.Create(document, _destination, options, "com.example.api").Generate();
        return File.ReadAllText(Path.Combine(_destination, ClientFile));
    }

    [Fact]
    public void GenerateWritesEachClassUnderThePackagePathWithItsPlaceholdersResolved()
    {
        var client = Generate(PetDocument());

        // Imports added by the body come before imports for bound types, and the annotation sits
        // directly above the class line.
        Assert.Equal(
            "package com.example.api;\n\n" +
            "import org.springframework.stereotype.Component;\nimport java.util.UUID;\n\n" +
            "@Component\npublic class PetClient {\n" +
            "    private final RestClient restClient;\n\n" +
            "    public PetClient(@Value(\"${api.base-url}\") String baseUrl) {\n        this.restClient = null;\n    }\n\n" +
            "    public Pet get(UUID id) {\n        return null;\n    }\n}\n",
            client);
        // Pet needs no imports, so its package line is followed directly by the class.
        Assert.Equal("package com.example.api;\n\npublic class Pet {\n    private String name;\n}\n",
            File.ReadAllText(Path.Combine(_destination, "com/example/api/Pet.java")));
    }

    [Fact]
    public void CreateWithOptionsReturnsTheFilesThatGenerateWrites()
    {
        var document = PetDocument();
        // The files are written to disk first so the in-memory output can be compared with them.
        Generate(document);

        // CreateWithOptions takes no destination. Wrapped in GeneratorWrapper, its Generate(out)
        // returns the files keyed by relative path.
        new GeneratorWrapper(GeneratorFacade.CreateWithOptions(document, null, "com.example.api")).Generate(out var output);

        var written = Directory.GetFiles(_destination, "*", SearchOption.AllDirectories);
        Assert.Equal(written.Length, output.Files.Count);
        // Paths on disk use the platform separator, so they are turned into forward-slash keys
        // before the lookup.
        foreach (var path in written)
            Assert.Equal(File.ReadAllText(path), output.Files[Path.GetRelativePath(_destination, path).Replace('\\', '/')]);
    }

    /// <summary>
    /// The naming rules Setup registers first (OpenApiJavaSpringGeneration.ApplyDefaults): a
    /// case-insensitive dedupe of type names, and file names from the deduplicated name. A caller's
    /// rule runs after them.
    /// </summary>
    [Fact]
    public void TypesRulesRunOncePerTypePerRunAndEachDeduplicatedTypeHasAFileOfItsOwnName()
    {
        var document = GeneratorFactory.CreateGenerator();
        // Order and order differ only in case, so the case-insensitive dedupe renames the second
        // one to order2, which is also its file name.
        document.AddClass("Order", _ => { });
        document.AddClass("order", _ => { });
        var calls = 0;
        // ApplyDefaults registers the default rules before the caller's Types rule, which counts
        // its calls and keeps each name.
        Action<IOptions> options = o => OpenApiJavaSpringGeneration.ApplyDefaults(
            f => f.WithNaming(n => n.Types(ctx => { calls++; return ctx.TypeName; })), o, new SpringOptions(), new OpenApiSettings());

        GeneratorFacade.Create(document, _destination, options, "com.example.api").Generate();
        GeneratorFacade.Create(document, _destination, options, "com.example.api").Generate();

        // Two types in each of two runs give four calls, so the rule runs once per type in every
        // run.
        Assert.Equal(4, calls);
        Assert.Contains("public class Order {", File.ReadAllText(Path.Combine(_destination, "com/example/api/Order.java")));
        Assert.Contains("public class order2 {", File.ReadAllText(Path.Combine(_destination, "com/example/api/order2.java")));
    }

    [Fact]
    public void CallerNamingRulesRenameMoveAndImportAType()
    {
        // Types renames Pet to PetDto, Paths moves it to a model subfolder, and FileNames names
        // its file PetDto. The client then imports it from the subpackage.
        var client = Generate(PetDocument(), o => o.WithNaming(n => n
            .Types(ctx => ctx.TypeName == "Pet" ? "PetDto" : ctx.TypeName)
            .Paths(ctx => ctx.TypeName == "PetDto" ? "model" : ctx.Path)
            .FileNames(ctx => ctx.TypeName == "PetDto" ? "PetDto" : ctx.FileName)));

        Assert.Contains("import com.example.api.model.PetDto;\n", client);
        Assert.Contains("public PetDto get(UUID id)", client);
        var model = File.ReadAllText(Path.Combine(_destination, "com/example/api/model/PetDto.java"));
        Assert.StartsWith("package com.example.api.model;\n\npublic class PetDto {", model);
    }

    [Theory]
    [InlineData("AlwaysOverwrite", false)]
    [InlineData("OnlyWhenModelChanged", false)]
    [InlineData("OnlyWhenNew", true)]
    public void WriteModesDecideWhetherAnEditedFileIsReplaced(string mode, bool editKept)
    {
        var document = PetDocument();
        // The first run writes the files, and the client is then edited by appending a line.
        var original = Generate(document);
        File.AppendAllText(Path.Combine(_destination, ClientFile), "// edited\n");
        var log = new List<string>();

        // The write mode is chosen by calling the method named by the InlineData string through
        // reflection, so each string must name a parameterless method of IFileManagementBuilder.
        var client = Generate(document, o => o
            .WithFileManagement(f => typeof(IFileManagementBuilder).GetMethod(mode)!.Invoke(f, null))
            .WithDiagnostics(d => d.WithLogger(log.Add)));

        // Only OnlyWhenNew keeps the edit. The other two modes rewrite the client back to its
        // original text.
        Assert.Equal(editKept, client.EndsWith("// edited\n"));
        Assert.Equal(editKept ? original + "// edited\n" : original, client);
        // The model file is unchanged on disk: only OnlyWhenModelChanged leaves it alone.
        Assert.Equal(mode == "OnlyWhenModelChanged", log.Contains("Skipped com/example/api/Pet.java: unchanged"));
    }

    [Fact]
    public void CleaningRemovesTheDestinationOrTheNamedDirectoriesBeforeWriting()
    {
        // A stale subfolder and a loose file make the difference visible between cleaning named
        // directories and cleaning the whole destination.
        Directory.CreateDirectory(Path.Combine(_destination, "stale"));
        File.WriteAllText(Path.Combine(_destination, "stale", "Old.java"), "");
        File.WriteAllText(Path.Combine(_destination, "Other.java"), "");

        // CleanDirectories removes only the named folder under the destination.
        Generate(PetDocument(), o => o.WithFileManagement(f => f.CleanDirectories("stale")));
        Assert.False(Directory.Exists(Path.Combine(_destination, "stale")));
        Assert.True(File.Exists(Path.Combine(_destination, "Other.java")));

        // CleanDestination removes the loose file, and the generated client is still present
        // afterwards.
        Generate(PetDocument(), o => o.WithFileManagement(f => f.CleanDestination()));
        Assert.False(File.Exists(Path.Combine(_destination, "Other.java")));
        Assert.True(File.Exists(Path.Combine(_destination, ClientFile)));
    }

    [Fact]
    public void TheLoggerGetsEachWrittenFileAndTheNamingDetailsWhenVerbose()
    {
        var normal = new List<string>();
        Generate(PetDocument(), o => o.WithDiagnostics(d => d.WithLogger(normal.Add)));
        var verbose = new List<string>();
        Generate(PetDocument(), o => o.WithDiagnostics(d => d.Verbose().WithLogger(verbose.Add)));

        // Without Verbose, the logger gets exactly one Wrote line per file, with Pet before
        // PetClient.
        Assert.Equal(new[] { "Wrote com/example/api/Pet.java", "Wrote " + ClientFile }, normal);
        // With Verbose, there is a naming line for each type, showing an empty path for a type in
        // the root package, and a final line that counts the files.
        Assert.Contains("Type Pet is named Pet, file Pet, path ''", verbose);
        Assert.Contains(verbose, message => message.StartsWith("Generated 2 files in "));
    }

    [Fact]
    public void TheConversionContextCachesArrayAndMapTypesPerBindingEvenWhereHashCodesCollide()
    {
        // Two distinct bindings whose hash codes are equal.
        var byHash = new Dictionary<int, BindingInfo>();
        var second = new BindingInfo();
        // New bindings are made until one's hash code is already a key. TryAdd then returns false,
        // and second holds that colliding binding.
        while (byHash.TryAdd(second.GetHashCode(), second))
            second = new BindingInfo();
        // first is the earlier binding stored under the same hash code.
        var first = byHash[second.GetHashCode()];

        var context = new ConversionContext();
        // These calls fill the caches for first. If the caches were keyed by hash code alone, the
        // later lookups for second would return first's types.
        context.GetArrayType(null!, first);
        context.GetDictionaryType(null!, first, first);
        // Assert.Same requires the array item and the map value to be second itself, not an equal
        // binding.
        Assert.Same(second, context.GetArrayType(null!, second).Item);
        Assert.Same(second, context.GetDictionaryType(null!, second, second).Value);
    }
}
