/*
 * Registers inline schemas found inside callback operations, both for callbacks declared under
 * components and for callbacks declared on path operations. For each callback it walks every
 * expression, operation, parameter, request body media type, response media type and response
 * header. Each schema that is not a $ref goes to the schema registrar under a JSON-Pointer-style
 * key built from its location. Referenced callbacks and referenced schemas are skipped at their
 * own level.
 */
using App.Setup;
using Facades;
using Microsoft.OpenApi.Any;
using Microsoft.OpenApi.Expressions;
using Microsoft.OpenApi.Models;
using System;

namespace SchemaGeneration
{
    internal class SchemaReferenceWalker : ISchemaReferenceWalker
    {
        private readonly ISchemaRegistrar _schemaRegistrar;

        private readonly TypeRegistry _typeRegistry;
        public SchemaReferenceWalker(ISchemaRegistrar schemaRegistrar, TypeRegistry typeRegistry)
        {
            _schemaRegistrar = schemaRegistrar;
            _typeRegistry = typeRegistry;
        }


		/// <summary>
		/// Component callbacks are handled before operation callbacks; both feed the same
		/// extraction path.
		/// </summary>
		public void Walk(OpenApiDocument document)
		{
			ProcessCallbacks(document);

			ProcessOperationCallbacks(document);
		}

		private void ProcessCallbacks(OpenApiDocument document)
		{
		   
			if (document.Components?.Callbacks != null)
			{
				foreach (var kvp in document.Components.Callbacks)
				{
					string callbackKey = kvp.Key;
					OpenApiCallback callback = kvp.Value;

					// A callback given as a reference is skipped, so only inline callback bodies
					// are walked.
					if(callback.Reference != null){
						continue;
					}

					string contextPath = "#/components/callbacks/" + callbackKey;

					ExtractSchemasFromCallback(callback, contextPath);
				}
			}
		}

		private void ProcessOperationCallbacks(OpenApiDocument document)
		{

			if (document.Paths != null)
			{
				foreach (var path in document.Paths)
				{
					string pathKey = path.Key;
					OpenApiPathItem pathItem = path.Value;

					if (pathItem.Operations != null)
					{
						foreach (var operation in pathItem.Operations)
						{
							OperationType httpMethod = operation.Key;
							OpenApiOperation operationValue = operation.Value;

							if (operationValue.Callbacks != null)
							{
								foreach (var callbackPair in operationValue.Callbacks)
								{
									string callbackName = callbackPair.Key;
									OpenApiCallback callback = callbackPair.Value;

									if(callback.Reference != null){
										continue;
									}

									// Slashes in the path are escaped as ~1 so the path stays one
									// key segment. For example, path /pets/{id} with get and
									// callback onEvent gives
									// #/paths/~1pets~1{id}/get/callbacks/onEvent.
									string sanitizedPath = pathKey.Replace("/", "~1");
									// The method segment is the enum name in lower case, so Post
									// gives post.
									string methodName = httpMethod.ToString().ToLower();
									string contextPath = "#/paths/" + sanitizedPath + "/" + methodName + "/callbacks/" + callbackName;

									ExtractSchemasFromCallback(callback, contextPath);
								}
							}
						}
					}
				}
			}
		}

		private void ExtractSchemasFromCallback(OpenApiCallback callback, string contextPath)
		{
			if (callback.PathItems != null)
			{
				foreach (var pathItemPair in callback.PathItems)
				{
					RuntimeExpression expression = pathItemPair.Key;
					OpenApiPathItem pathItem = pathItemPair.Value;

					// The runtime expression text is escaped the same way and appended as a
					// segment. Each operation under it then adds its lower-case method name.
					string expressionKey = expression.ToString().Replace("/", "~1");
					string expressionContextPath = contextPath + "/" + expressionKey;

					if (pathItem.Operations != null)
					{
						foreach (var operation in pathItem.Operations)
						{
							OperationType operationType = operation.Key;
							OpenApiOperation operationValue = operation.Value;
							string methodName = operationType.ToString().ToLower();
							string operationContextPath = expressionContextPath + "/" + methodName;

							ExtractSchemasFromOperation(operationValue, operationContextPath);
						}
					}
				}
			}
		}

		private void ExtractSchemasFromOperation(OpenApiOperation operation, string contextPath)
		{
			
			if (operation.Parameters != null)
			{
				// The index counts every parameter, skipped ones included, so the key matches the
				// parameter's position in the operation's list. A $ref first parameter and an
				// inline second one give .../parameters/1/schema.
				for (int i = 0; i < operation.Parameters.Count; i++)
				{
					OpenApiParameter parameter = operation.Parameters[i];
                    if(parameter.Schema == null || parameter.Schema.Reference != null)
                    {
						continue;
					}

                    string paramContextPath = 
                        string.Format("{0}/parameters/{1}/schema", contextPath, i);

					_schemaRegistrar.Register(paramContextPath, parameter.Schema);
				}
			}


			if (operation.RequestBody != null)
			{
				if (operation.RequestBody.Content != null)
				{
					foreach (var mediaTypePair in operation.RequestBody.Content)
					{
						string mediaType = mediaTypePair.Key;
						OpenApiMediaType mediaTypeValue = mediaTypePair.Value;
						if(mediaTypeValue.Schema == null || mediaTypeValue.Schema.Reference != null)
						{
							continue;
						}
						// Media type slashes are escaped, so application/json becomes
						// application~1json in the key.
						string sanitizedMediaType = mediaType.Replace("/", "~1");
						string requestContextPath = contextPath + "/requestBody/content/" + sanitizedMediaType + "/schema";

						_schemaRegistrar.Register(requestContextPath, mediaTypeValue.Schema);

					}
				}
			}


			if (operation.Responses != null)
			{
				foreach (var responsePair in operation.Responses)
				{
					string statusCode = responsePair.Key;
					OpenApiResponse response = responsePair.Value;

					if (response.Content != null)
					{
						foreach (var mediaTypePair in response.Content)
						{
							string mediaType = mediaTypePair.Key;
							OpenApiMediaType mediaTypeValue = mediaTypePair.Value;

							if(mediaTypeValue.Schema == null || mediaTypeValue.Schema.Reference != null)
							{
								continue;
							}

							string sanitizedMediaType = mediaType.Replace("/", "~1");
							// The status code goes into the key unchanged, as in
							// .../responses/200/content/application~1json/schema.
							string responseContextPath = contextPath + "/responses/" + statusCode + "/content/" + sanitizedMediaType + "/schema";

							_schemaRegistrar.Register(responseContextPath, mediaTypeValue.Schema);


						}
					}


					if (response.Headers != null)
					{
						foreach (var headerPair in response.Headers)
						{
							string headerName = headerPair.Key;
							OpenApiHeader header = headerPair.Value;
							// Header schemas are registered only when present and inline. The
							// header name is used in the key as given.
							if (header.Schema != null && header.Schema.Reference == null)
							{
								string headerContextPath = contextPath + "/responses/" + statusCode + "/headers/" + headerName + "/schema";
								_schemaRegistrar.Register(headerContextPath, header.Schema);
							}
						}
					}


				}
			}
		}
	}
}
