/*
 * Builds Java sources directly from CLR types with GeneratorFacade.Build and compares the
 * in-memory output with exact text, including the package line, the imports and each field.
 */
using Facades;

namespace EvteNia.Tests;

/// <summary>
/// Classes made from CLR types: a Java class per type with a field per property.
/// </summary>
public sealed class CodeGenerationTests
{
    private sealed class Category
    {
        public long Id { get; set; }
    }

    private sealed class Box<T>
    {
        public T? Value { get; set; }
    }

    /// <summary>
    /// Pet's properties cover a string, a list, nullable value types, DateTime, a nested class, a
    /// list of nullables, an array and a generic class.
    /// </summary>
    private sealed class Pet
    {
        public string Name { get; set; } = "";

        public List<string> Tags { get; set; } = new();

        public int? Age { get; set; }

        public DateTime BornAt { get; set; }

        public Category? Category { get; set; }

        public List<DateTime?> SeenAt { get; set; } = new();

        public int[] Scores { get; set; } = Array.Empty<int>();

        public Box<int?>? Weight { get; set; }
    }

    [Fact]
    public void BuildFromTypesWritesAClassPerTypeWithItsPropertiesAsMappedFields()
    {
        GeneratorFacade.Build(new[] { typeof(Pet), typeof(Category) }, rootPackage: "com.example.api").Generate(out var output);

        // Files are expected in the order the types were passed: Pet, then Category.
        Assert.Equal(new[] { "com/example/api/Pet.java", "com/example/api/Category.java" }, output.Files.Keys);
        // Fields keep declaration order, with the first letter lowered. int? and int[] elements
        // become Integer, and DateTime and DateTime? become LocalDateTime with its import.
        // Box<int?> is written as Box<Integer> even though Box is not in the type list.
        Assert.Equal(
            "package com.example.api;\n\n" +
            "import java.time.LocalDateTime;\nimport java.util.List;\n\n" +
            "public class Pet {\n" +
            "    public String name;\n" +
            "    public List<String> tags;\n" +
            "    public Integer age;\n" +
            "    public LocalDateTime bornAt;\n" +
            "    public Category category;\n" +
            "    public List<LocalDateTime> seenAt;\n" +
            "    public Integer[] scores;\n" +
            "    public Box<Integer> weight;\n" +
            "}\n",
            output.Files["com/example/api/Pet.java"]);
    }
}
