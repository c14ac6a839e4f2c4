/*
 * Runs the Java Spring generator end to end on an inline OpenAPI YAML and checks the text of the
 * client files it writes. Each test calls Generate with an options callback. Generate runs
 * Setup(...).Execute() into a temporary folder owned by the test instance and reads one client
 * back by class name. Dispose deletes that folder. Several tests generate more than once into the
 * same folder and read the file after each run.
 */
using System.Globalization;
using EvteNia.Java.OpenApi.Spring;
using EvteNia.Java.OpenApi.Spring.Options.Fluent;

namespace EvteNia.Tests;

/// <summary>
/// Setup(...).Execute() on a specification: one Spring client class per tag, one method per
/// operation, and the effect of each option the client generator reads.
/// </summary>
public sealed class ClientTests : IDisposable
{
    /// <summary>
    /// The pets tag has list, add and delete operations, which between them use query, header, path
    /// and body inputs. The two store operations are tagged store-api and store_api, so one test
    /// can check that both end up in a single client. Pet is the only component schema, referenced
    /// by array items, a request body and a response.
    /// </summary>
    private const string Spec = """
        openapi: 3.0.1
        info: { title: Pets, version: '1' }
        paths:
          /pets:
            get:
              tags: [pets]
              operationId: listPets
              parameters:
                - { name: limit, in: query, schema: { type: integer, format: int32 } }
                - { name: X-Request-Id, in: header, required: true, schema: { type: string } }
              responses:
                '200':
                  description: ok
                  content: { application/json: { schema: { type: array, items: { $ref: '#/components/schemas/Pet' } } } }
            post:
              tags: [pets]
              operationId: addPet
              requestBody:
                required: true
                content: { application/json: { schema: { $ref: '#/components/schemas/Pet' } } }
              responses:
                '201':
                  description: created
                  content: { application/json: { schema: { $ref: '#/components/schemas/Pet' } } }
          /pets/{petId}:
            delete:
              tags: [pets]
              operationId: deletePet
              parameters:
                - { name: petId, in: path, required: true, schema: { type: integer, format: int64 } }
              responses:
                '204': { description: deleted }
          /store/inventory:
            get:
              tags: [store-api]
              operationId: getInventory
              responses:
                '200':
                  description: ok
                  content: { application/json: { schema: { type: object, additionalProperties: { type: integer } } } }
          /store/orders/{orderId}:
            get:
              tags: [store_api]
              operationId: getOrder
              parameters:
                - { name: orderId, in: path, required: true, schema: { type: string, format: uuid } }
              responses:
                '200':
                  description: ok
                  content: { application/json: { schema: { type: string, format: date-time } } }
        components:
          schemas:
            Pet: { type: object, properties: { name: { type: string } } }
        """;

    /// <summary>
    /// A dashless GUID gives each test instance its own folder, and xUnit creates a new instance
    /// for every test, so tests never share output.
    /// </summary>
    private readonly string _destination = Path.Combine(Path.GetTempPath(), "evtenia-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// xUnit calls Dispose after each test. The Exists check keeps cleanup from throwing
    /// DirectoryNotFoundException when a test failed before anything was written.
    /// </summary>
    public void Dispose()
    {
        if (Directory.Exists(_destination))
            Directory.Delete(_destination, true);
    }

    /// <summary>
    /// Returns the text of &lt;client&gt;.java under the package folder. The defaults read
    /// PetsClient, the client the pets tag gives, from the shared Spec.
    /// </summary>
    private string Generate(Action<IOpenApiJavaSpringFluentOptions>? options = null, string client = "PetsClient", string spec = Spec)
    {
        // The package com.example.api is expected to become the relative folder com/example/api
        // read on the next line, so the two strings must change together.
        OpenApiJavaSpringGeneration.Setup(spec, _destination, "com.example.api", options).Execute();
        return File.ReadAllText(Path.Combine(_destination, "com/example/api", client + ".java"));
    }

    [Fact]
    public void EachTagGetsAClientWithAMethodPerOperation()
    {
        var pets = Generate();

        Assert.StartsWith("package com.example.api;\n", pets);
        // The limit parameter is wrapped in Optional.ofNullable and the array response is a List,
        // hence both imports, in this order.
        Assert.Contains("import java.util.Optional;\nimport java.util.List;\n", pets);
        Assert.Contains("public class PetsClient {", pets);
        // The int32 query parameter becomes Integer, and the header X-Request-Id becomes the
        // parameter xRequestId. The optional limit goes through queryParamIfPresent, while the
        // required header is passed through String.valueOf.
        Assert.Contains("    public List<Pet> listPets(Integer limit, String xRequestId)\n", pets);
        Assert.Contains(".queryParamIfPresent(\"limit\", Optional.ofNullable(limit))", pets);
        Assert.Contains(".header(\"X-Request-Id\", String.valueOf(xRequestId))", pets);
        // The array response keeps its element type through a ParameterizedTypeReference, because
        // Java erases generic arguments at run time.
        Assert.Contains(".body(new ParameterizedTypeReference<List<Pet>>() {});", pets);
        Assert.Contains("    public Pet addPet(Pet requestBody)\n", pets);
        Assert.Contains(".body(requestBody)", pets);
        // A 204 response with no content gives a void method that passes the path variable to uri
        // and ends in toBodilessEntity.
        Assert.Contains(
            "    public void deletePet(Long petId)\n    {\n" +
            "        restClient.delete()\n" +
            "            .uri(\"/pets/{petId}\", petId)\n" +
            "            .retrieve()\n" +
            "            .toBodilessEntity();\n    }\n", pets);

        // "store-api" and "store_api" name the same client.
        var store = File.ReadAllText(Path.Combine(_destination, "com/example/api/StoreApiClient.java"));
        // An object with integer additionalProperties maps to Map<String, Integer>, a uuid string
        // maps to UUID and a date-time string maps to LocalDateTime, and each one brings its own
        // import.
        Assert.Contains("import java.util.Map;", store);
        Assert.Contains("import java.util.UUID;", store);
        Assert.Contains("import java.time.LocalDateTime;", store);
        Assert.Contains("    public Map<String, Integer> getInventory()\n", store);
        Assert.Contains("    public LocalDateTime getOrder(UUID orderId)\n", store);
    }

    [Fact]
    public void CreateGeneratorRendersTheFilesSetupWrites()
    {
        var pets = Generate();

        // Generate(out) renders in memory with keys that are relative forward-slash paths, and the
        // PetsClient entry must equal the file Setup wrote.
        OpenApiJavaSpringGeneration.CreateGenerator(Spec, "com.example.api").Generate(out var output);

        Assert.Equal(pets, output.Files["com/example/api/PetsClient.java"]);
    }

    [Fact]
    public void ABlankPackageThrowsBeforeTheSourceIsRead()
    {
        // Records whether the options callback ran at all.
        var optionsRan = false;

        // The package is a single space and the source path does not exist. An ArgumentException
        // with the callback never run shows the package is checked before options run or the
        // source is read.
        Assert.Throws<ArgumentException>(() =>
            OpenApiJavaSpringGeneration.Setup("missing/openapi.yaml", _destination, " ", _ => optionsRan = true));
        Assert.False(optionsRan);
    }

    [Fact]
    public void ComponentAnnotationAndBaseUrlProperty()
    {
        var client = Generate(o => o.WithSpringOptions(s => s.WithComponentAnnotation().WithBaseUrlProperty("petstore.url")));

        // WithBaseUrlProperty puts the property name inside a Spring ${...} placeholder on the
        // base URL constructor parameter.
        Assert.Contains("@Component\npublic class PetsClient {", client);
        Assert.Contains("@org.springframework.beans.factory.annotation.Value(\"${petstore.url}\") String baseUrl", client);
    }

    [Fact]
    public void TimeoutsSetTheRequestFactory()
    {
        // A single value sets both the connect and the read timeout.
        var client = Generate(o => o.WithSpringOptions(s => s.WithTimeout(10)));
        Assert.Contains("import org.springframework.http.client.SimpleClientHttpRequestFactory;\nimport java.time.Duration;", client);
        Assert.Contains("requestFactory.setConnectTimeout(Duration.ofSeconds(10));\n        requestFactory.setReadTimeout(Duration.ofSeconds(10));", client);
        // With a timeout set, the builder receives the request factory between baseUrl and build.
        Assert.Contains("this.restClient = restClientBuilder.baseUrl(baseUrl).requestFactory(requestFactory).build();", client);

        // With two values, the first is the connect timeout and the second is the read timeout.
        client = Generate(o => o.WithSpringOptions(s => s.WithTimeout(5, 20)));
        Assert.Contains("requestFactory.setConnectTimeout(Duration.ofSeconds(5));\n        requestFactory.setReadTimeout(Duration.ofSeconds(20));", client);

        // A fraction of a second is kept: 0.5 s is not written as 0, which means no timeout.
        client = Generate(o => o.WithSpringOptions(s => s.WithTimeout(0.5, 20)));
        Assert.Contains("requestFactory.setConnectTimeout(Duration.ofMillis(500));\n        requestFactory.setReadTimeout(Duration.ofSeconds(20));", client);
    }

    [Fact]
    public void ErrorHandlingAddsStatusHandlers()
    {
        // Replacing the limit name with status makes the query parameter clash with the status
        // lambda parameter of onStatus. Without arguments, error handling adds a 404 check with an
        // empty handler.
        var client = Generate(o => o.WithSpringOptions(s => s.WithErrorHandling()), spec: Spec.Replace("name: limit", "name: status"));
        Assert.Contains(".onStatus(status -> status.value() == 404, (req, resp) -> { })", client);
        // A parameter named like the handler's lambda parameter is renamed, or the method would not compile.
        Assert.Contains(".queryParamIfPresent(\"status\", Optional.ofNullable(_status))", client);

        // ThrowFor joins its codes with || into one predicate whose handler throws
        // HttpClientErrorException, and the default 404 check is then not written.
        client = Generate(o => o.WithSpringOptions(s => s.WithErrorHandling(e => e.ThrowFor(401, 403))));
        Assert.Contains(".onStatus(status -> status.value() == 401 || status.value() == 403, (req, resp) -> {\n", client);
        Assert.Contains("throw new org.springframework.web.client.HttpClientErrorException(resp.getStatusCode());", client);
        Assert.DoesNotContain("status.value() == 404", client);
    }

    [Fact]
    public void BearerAndBasicAuthReadEnvironmentVariables()
    {
        // Without arguments, the token comes from API_TOKEN and is sent as Authorization with a
        // Bearer prefix.
        var client = Generate(o => o.WithSpringOptions(s => s.WithBearerAuth()));
        Assert.Contains("this.authToken = System.getenv(\"API_TOKEN\");", client);
        Assert.Contains(".header(\"Authorization\", \"Bearer \" + authToken)", client);

        // When a custom header name is given, the token is sent as it is, without the Bearer
        // prefix.
        client = Generate(o => o.WithSpringOptions(s => s.WithBearerAuth("PET_TOKEN", "X-Auth-Token")));
        Assert.Contains("this.authToken = System.getenv(\"PET_TOKEN\");", client);
        Assert.Contains(".header(\"X-Auth-Token\", authToken)", client);

        // Basic auth reads a user and a password variable into final fields and sends Basic
        // followed by Base64 of user:password.
        client = Generate(o => o.WithSpringOptions(s => s.WithBasicAuth("PET_USER", "PET_PASSWORD")));
        Assert.Contains("private final String username;\n    private final String password;", client);
        Assert.Contains("this.username = System.getenv(\"PET_USER\");\n        this.password = System.getenv(\"PET_PASSWORD\");", client);
        Assert.Contains("\"Basic \" + java.util.Base64.getEncoder().encodeToString((username + \":\" + password).getBytes())", client);
    }

    /// <summary>
    /// The backoff is written with a dot whatever the culture of the generating machine.
    /// </summary>
    [Fact]
    public void RetriesWrapEachCallInALoop()
    {
        var culture = CultureInfo.CurrentCulture;
        // de-DE uses a comma as its decimal separator, so formatting that followed the culture
        // would write 0,5 and break the Java source.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            // The defaults are three attempts, a 0.5 s base backoff doubled on each attempt, and
            // retries on 429, 502, 503 and 504 while attempt < 2. For example, attempt 0 sleeps
            // 500 ms and attempt 1 sleeps 1000 ms.
            var client = Generate(o => o.WithSpringOptions(s => s.WithRetries()));
            Assert.Contains("import org.springframework.web.client.HttpStatusCodeException;", client);
            Assert.Contains("for (int attempt = 0; attempt < 3; attempt++) {", client);
            Assert.Contains("Thread.sleep((long)(0.5 * Math.pow(2, attempt) * 1000));", client);
            Assert.Contains("if ((e.getStatusCode().value() == 429 || e.getStatusCode().value() == 502 || e.getStatusCode().value() == 503 || e.getStatusCode().value() == 504) && attempt < 2)", client);

            // A count of five changes only the loop bound.
            client = Generate(o => o.WithSpringOptions(s => s.WithRetries(5)));
            Assert.Contains("attempt < 5; attempt++", client);

            // Here four attempts allow retries while attempt < 3, a 1.5 s base gives 1500, 3000
            // and 6000 ms, and the retried statuses become only 500, replacing the defaults.
            client = Generate(o => o.WithSpringOptions(s => s.WithRetries(4, 1.5, 30, 500)));
            Assert.Contains("Thread.sleep((long)(1.5 * Math.pow(2, attempt) * 1000));", client);
            Assert.Contains("if ((e.getStatusCode().value() == 500) && attempt < 3)", client);
        }
        finally
        {
            // Restoring the culture in finally keeps a failed assertion from leaving de-DE set for
            // later tests on the thread.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ACustomHeaderIsSentFromItsEnvironmentVariable()
    {
        // The expected client has a final apiKey field, filled from PET_API_KEY in the constructor
        // and sent under the given header.
        var client = Generate(o => o.WithSpringOptions(s => s.WithCustomHeader("X-Api-Key", "PET_API_KEY")));

        Assert.Contains("private final String apiKey;", client);
        Assert.Contains("this.apiKey = System.getenv(\"PET_API_KEY\");", client);
        Assert.Contains(".header(\"X-Api-Key\", apiKey)", client);
    }

    [Fact]
    public void AMethodNameRuleNamesMethodsAndCollisionsGetSuffixes()
    {
        // Three operations share one users tag. Two operation ids start with getUser and the
        // third, users.list_all, does not.
        const string users = """
            openapi: 3.0.1
            info: { title: Users, version: '1' }
            paths:
              /users/{id}:
                get:
                  tags: [users]
                  operationId: getUserById
                  parameters: [ { name: id, in: path, required: true, schema: { type: integer, format: int64 } } ]
                  responses: { '204': { description: ok } }
              /users/by-name/{name}:
                get:
                  tags: [users]
                  operationId: getUserByName
                  parameters: [ { name: name, in: path, required: true, schema: { type: string } } ]
                  responses: { '204': { description: ok } }
              /users:
                get:
                  tags: [users]
                  operationId: users.list_all
                  responses: { '204': { description: ok } }
            """;

        // The rule returns getUser for both getUser operations and an empty string for the third.
        var client = Generate(o => o.WithJavaOptions(j => j.WithMethodNames(context =>
            context.CurrentOperation.OperationId.StartsWith("getUser") ? "getUser" : "")), "UsersClient", users);

        Assert.Contains("    public void getUser(Long id)\n", client);
        // The second operation that the rule names getUser gets the suffix 2, even though its
        // parameter type differs.
        Assert.Contains("    public void getUser2(String name)\n", client);
        // A rule that gives no name leaves the name made from the operation id.
        Assert.Contains("    public void all()\n", client);
    }

    [Fact]
    public void OperationAndHeaderFiltersDropWhatTheyReject()
    {
        // Each filter keeps what it returns true for: operations by id, and header parameters by
        // name.
        var client = Generate(o => o.WithOpenApiOptions(a => a
            .WithOperationFilter(operation => operation.OperationId != "deletePet")
            .WithHeaderFilter(header => header.HeaderName != "X-Request-Id")));

        Assert.DoesNotContain("deletePet", client);
        // With X-Request-Id dropped, listPets keeps only its limit parameter.
        Assert.Contains("    public List<Pet> listPets(Integer limit)\n", client);
    }

    [Fact]
    public void StrictValidationRejectsASpecificationWithErrors()
    {
        // colour is not a Schema Object field, so the replacement gives Pet an unknown property.
        var broken = Spec.Replace("Pet: { type: object,", "Pet: { type: object, colour: red,");

        // With strict validation, Setup throws InvalidOperationException before anything is
        // generated.
        Assert.Throws<InvalidOperationException>(() =>
            OpenApiJavaSpringGeneration.Setup(broken, _destination, "com.example.api", o => o.WithOpenApiOptions(a => a.WithStrictValidation())));
        // Without strict validation, the same broken spec still yields PetsClient.
        Assert.Contains("public class PetsClient", Generate(spec: broken));
    }
}
