/*
 * Walks the "x-webhooks" extension of an OpenAPI document and registers the non-trivial schemas it
 * finds under each webhook operation's request body and responses. The extension arrives as raw
 * OpenApiObject nodes, so each schema node is written out as JSON, wrapped in a throwaway 3.0
 * document and read back to get a typed OpenApiSchema. Primitive schemas, and arrays of primitives
 * or references, are skipped. Request body schemas get a generated name and are registered only if
 * the type registry does not already hold it. Response schemas are registered under a
 * JSON-pointer-style path instead.
 */
using App.Setup;
using Facades;
using Microsoft.OpenApi;
using Microsoft.OpenApi.Any;
using Microsoft.OpenApi.Interfaces;
using Microsoft.OpenApi.Models;
using Microsoft.OpenApi.Readers;
using Microsoft.OpenApi.Writers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CodeGen;

/// <summary>
/// OpenAPI Webhook提取规则类
/// 用于提取OpenAPI文档中所有Webhook定义，并将request/response等局部模型
/// 反向提取为独立顶级Schema定义（组件化）
/// </summary>
/// <remarks>
/// 核心提取规则：
/// 1. 遍历所有Webhook（如newPet、petAdopted）
/// 2. 识别请求体和响应体中的Schema模型
/// 3. 请求体生成独立组件名（规则：Webhook+首字母大写驼峰名+Payload，如WebhookNewPetPayload）
/// </remarks>
internal class WebhookSchemaExtractor : IEnumSchemaRegistrar
{
    /// <summary>
    /// Receives every schema this class extracts.
    /// </summary>
    private readonly ISchemaRegistrar schemaRegistrar;
    /// <summary>
    /// Only consulted to check whether a generated request body name is already taken; nothing is
    /// added to it here.
    /// </summary>
    private readonly TypeRegistry typeRegistry;

    public WebhookSchemaExtractor(
        ISchemaRegistrar registrar,
        TypeRegistry registry)
    {
        schemaRegistrar = registrar;
        typeRegistry = registry;
    }

    /// <summary>
    /// Entry point; does nothing when the document has no extensions or no "x-webhooks" key.
    /// </summary>
    public void CollectWebhooks(OpenApiDocument document)
    {
        if (document.Extensions != null && document.Extensions.ContainsKey("x-webhooks"))
        {
            CollectWebhookExtension(document.Extensions["x-webhooks"]);
        }
    }

    /// <summary>
    /// Each key is a webhook name; values that are not JSON objects are skipped without error.
    /// </summary>
    private void CollectWebhookExtension(IOpenApiExtension extension)
    {
        if (extension is OpenApiObject webhooks)
        {
            foreach (var webhook in webhooks)
            {
                var webhookName = webhook.Key;
                if (webhook.Value is OpenApiObject operations)
                {
                    CollectWebhookOperations(webhookName, operations);
                }
            }
        }
    }

    /// <summary>
    /// Keys are taken as operation names. The request body and the responses of one operation are
    /// handled independently, so either may be absent.
    /// </summary>
    private void CollectWebhookOperations(string webhookName, OpenApiObject operations)
    {
        foreach (var operation in operations)
        {
            var operationName = operation.Key;
            if (operation.Value is OpenApiObject operationObject)
            {
                if (operationObject.ContainsKey("requestBody"))
                {
                    if (operationObject["requestBody"] is OpenApiObject requestBody)
                    {
                        CollectRequestBodySchemas(webhookName, operationName, requestBody);
                    }
                }
                if (operationObject.ContainsKey("responses"))
                {
                    if (operationObject["responses"] is OpenApiObject responses)
                    {
                        CollectResponseSchemas(webhookName, operationName, responses);
                    }
                }
            }
        }
    }

    private void CollectRequestBodySchemas(string webhookName, string operationName, OpenApiObject requestBody)
    {
        if (requestBody.ContainsKey("content"))
        {
            if (requestBody["content"] is OpenApiObject content)
            {
                foreach (var mediaType in content)
                {
                    if (mediaType.Value is OpenApiObject mediaTypeObject && mediaTypeObject.ContainsKey("schema"))
                    {
                        var schema = ParseSchema(mediaTypeObject["schema"]);
                        if (schema != null && !IsSimpleSchema(schema))
                        {
                            // The name depends only on the webhook, not on the operation or media
                            // type, so every qualifying body of one webhook maps to the same name.
                            // For example "new_pet" gives "WebhookNewPetPayload".
                            var schemaName = "Webhook" + ToPascalCase(webhookName) + "Payload";
                            try
                            {
                                // Used as an existence test: registration happens only when Get
                                // throws KeyNotFoundException; if Get returns, the schema is not
                                // registered.
                                typeRegistry.Get(schemaName);
                            }
                            catch (KeyNotFoundException)
                            {
                                schemaRegistrar.Register(schemaName, schema);
                            }
                        }
                    }
                }
            }
        }
    }

    private void CollectResponseSchemas(string webhookName, string operationName, OpenApiObject responses)
    {
        foreach (var response in responses)
        {
            var statusCode = response.Key;
            if (response.Value is OpenApiObject responseObject)
            {
                if (responseObject.ContainsKey("content"))
                {
                    if (responseObject["content"] is OpenApiObject content)
                    {
                        foreach (var mediaType in content)
                        {
                            var mediaTypeName = mediaType.Key;
                            if (mediaType.Value is OpenApiObject mediaTypeObject && mediaTypeObject.ContainsKey("schema"))
                            {
                                var schema = ParseSchema(mediaTypeObject["schema"]);
                                if (schema != null && !IsSimpleSchema(schema))
                                {
                                    // Escapes "/" as "~1", following the JSON Pointer rule.
                                    // "application/json" becomes "application~1json", so the media
                                    // type stays a single path segment.
                                    var escapedMediaType = mediaTypeName.Replace("/", "~1");
                                    // For example, webhook "newPet", operation "post", status
                                    // "200" and "application/json" yield
                                    // "#/x-webhooks/newPet/post/responses/200/content/application~1json/schema".
                                    var schemaPath = $"#/x-webhooks/{webhookName}/{operationName}/responses/{statusCode}/content/{escapedMediaType}/schema";
                                    schemaRegistrar.Register(schemaPath, schema);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns null on any exception, or when the reread document has no "temp" schema, so callers
    /// skip that node.
    /// </summary>
    private OpenApiSchema? ParseSchema(IOpenApiAny schemaNode)
    {
        try
        {
            var stringWriter = new StringWriter();
            var jsonWriter = new OpenApiJsonWriter(stringWriter);
            schemaNode.Write(jsonWriter, OpenApiSpecVersion.OpenApi3_0);
            jsonWriter.Flush();
            var schemaJson = stringWriter.ToString();
            var reader = new OpenApiStringReader();
            // The schema JSON is placed under components/schemas/temp of a minimal valid 3.0
            // document, so the standard reader builds a full OpenApiSchema for it.
            var documentJson = $@"{{
                    ""openapi"": ""3.0.0"",
                    ""info"": {{ ""title"": ""temp"", ""version"": ""1.0.0"" }},
                    ""paths"": {{}},
                    ""components"": {{
                        ""schemas"": {{
                            ""temp"": {schemaJson}
                        }}
                    }}
                }}";

            var document = reader.Read(documentJson, out var diagnostic);
            if (document != null && (document.Components?.Schemas?.ContainsKey("temp") ?? false))
            {
                return document.Components.Schemas["temp"];
            }
        }
        catch
        {
        }
        return null;
    }

    /// <summary>
    /// Decides which schemas are too trivial to extract. A schema with no type and no array items
    /// is never simple, so it is registered.
    /// </summary>
    private bool IsSimpleSchema(OpenApiSchema schema)
    {
        if (!string.IsNullOrEmpty(schema.Type))
        {
            if (schema.Type == "string" || schema.Type == "number" ||
                schema.Type == "integer" || schema.Type == "boolean")
            {
                // An enum, properties or any allOf/oneOf/anyOf makes even a primitive-typed schema
                // count as complex; for example, a string enum is still extracted.
                if (schema.Enum == null || schema.Enum.Count == 0)
                {
                    if (schema.Properties == null || schema.Properties.Count == 0)
                    {
                        if (schema.AllOf == null || schema.AllOf.Count == 0)
                        {
                            if (schema.OneOf == null || schema.OneOf.Count == 0)
                            {
                                if (schema.AnyOf == null || schema.AnyOf.Count == 0)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
        }

        if (schema.Type == "array" && schema.Items != null)
        {
            // Recurses through nested arrays: an array of arrays of integers is simple, while an
            // array of inline objects is not.
            if (schema.Items.Reference != null || IsSimpleSchema(schema.Items))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Splits on '_', '-' and spaces, then capitalises the first letter of each piece and
    /// lowercases the rest. So "pet_adopted" becomes "PetAdopted", while "petAdopted" has no
    /// separator and becomes "Petadopted".
    /// </summary>
    private string ToPascalCase(string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;

        var words = text.Split(new[] { '_', '-', ' ' }, StringSplitOptions.RemoveEmptyEntries);
        return string.Join("", words.Select(word => word.Length > 0
            ? char.ToUpper(word[0]) + word.Substring(1).ToLower()
            : ""));
    }
}
