using EvteNia.Java.OpenApi.Spring;

// Generates the model classes and Spring clients of petstore.yaml into the folder given as the first argument
// (default: ./generated) and prints each file written.
var spec = Path.Combine(AppContext.BaseDirectory, "petstore.yaml");
var destination = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "generated");

OpenApiJavaSpringGeneration.Setup(spec, destination, "com.example.petstore", options => options
        .WithSpringOptions(spring => spring
            .WithBaseUrlProperty("petstore.base-url")
            .WithBearerAuth("PETSTORE_TOKEN")
            .WithRetries())
        .WithDiagnostics(diagnostics => diagnostics.WithLogger(Console.WriteLine)))
    .Execute();
