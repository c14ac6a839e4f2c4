/*
 * Seeds the registry with built-in type nodes: six primitives (string, integer, number, boolean,
 * null, Date) plus a generic object node and a dictionary node. Each registration first probes the
 * registry and does nothing when the key exists, so RegisterAll can be called repeatedly. Every
 * node uses the same string as its key and name and is registered with a minimal OpenApiSchema
 * that carries only a Type.
 */
using App.Setup;
using Facades;
using Microsoft.OpenApi.Models;
using Microsoft.OpenApi.Any;
using System;
using System.Collections.Generic;

namespace SchemaGeneration
{
    internal class PrimitiveTypeRegistrar : IPrimitiveTypeRegistrar
    {
        private readonly TypeRegistry _typeRegistry;

        public PrimitiveTypeRegistrar(TypeRegistry typeRegistry)
        {
            _typeRegistry = typeRegistry;
        }

        public void RegisterAll()
        {
            RegisterPrimitive("string");
            RegisterPrimitive("integer");
            RegisterPrimitive("number");
            RegisterPrimitive("boolean");
            RegisterPrimitive("null");
            RegisterPrimitive("Date");
            RegisterObjectType();
            RegisterDictionaryType();
        }

        /// <summary>
        /// Builds a primitive node. Its descriptor default comes from GetDefaultFormat, and it is
        /// nullable only for the name null; integer, for example, gets default int32 with Nullable
        /// false.
        /// </summary>
        private void RegisterPrimitive(string primitiveName)
        {
            if (IsRegistered(primitiveName)) return;

            SchemaNode primitiveType = new SchemaNode
            {
                Name = primitiveName,
                Key = primitiveName,
                Kind = SchemaKind.Primitive,
                Descriptor = new SchemaTypeDescriptor
                {
                    Default = GetDefaultFormat(primitiveName),
                    Nullable = primitiveName == "null"
                }
            };

            // The schema registered with the node carries the primitive name as its Type, so Date
            // is stored with Type Date exactly as written.
            OpenApiSchema primitiveSchema = new OpenApiSchema
            {
                Type = primitiveName,
            };

            _typeRegistry.Register(primitiveName, primitiveType, primitiveSchema);
        }

        /// <summary>
        /// Registers the generic object as a Complex node with default, non-helper metadata and an
        /// object-typed schema.
        /// </summary>
        private void RegisterObjectType()
        {
            if (IsRegistered("object"))
                return;

            SchemaNode objectType = new SchemaNode
            {
                Name = "object",
                Key = "object",
                Kind = SchemaKind.Complex,

            };
            objectType.Metadata = new SchemaMetadata();
            objectType.Metadata.Kind = MetadataKind.Default;
            objectType.Metadata.IsHelperAttribute = false;  
            objectType.Metadata.Description = "Generic object type";

            OpenApiSchema objectSchema = new OpenApiSchema()
            {
                Type = "object"
            };

            _typeRegistry.Register("object", objectType, objectSchema);
        }

        /// <summary>
        /// Gives dictionary its own key and Complex node, while its schema uses the same Type
        /// object as the generic object entry. Only the registry key tells the two apart.
        /// </summary>
        private void RegisterDictionaryType()
        {
            if (IsRegistered("dictionary"))
                return;
            SchemaNode dictType = new SchemaNode
            {
                Name = "dictionary",
                Key = "dictionary",
                Kind = SchemaKind.Complex,
                Metadata = new SchemaMetadata
                {
                    Kind = MetadataKind.Default,
                    IsHelperAttribute = false,
                    Description = "Dictionary/map type"
                }
            };  
            OpenApiSchema dictSchema = new OpenApiSchema()
            {
                Type = "object"  
            };

            _typeRegistry.Register("dictionary", dictType, dictSchema);
        }

        /// <summary>
        /// A KeyNotFoundException from Get means the key is missing and turns into false. Any other
        /// exception propagates to the caller.
        /// </summary>
        private bool IsRegistered(string primitiveName)
        {
            try
            {
                _typeRegistry.Get(primitiveName);
                return true;
            }
            catch (KeyNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// Default format per primitive: integer is int32, number is double, Date is date-time, and
        /// string and boolean return their own names. The name null and any unknown name give null.
        /// </summary>
        private string GetDefaultFormat(string primitiveName)
        {
            switch (primitiveName)
            {
                case "string":
                    return "string";
                case "integer":
                    return "int32";
                case "number":
                    return "double";
                case "boolean":
                    return "boolean";
                case "Date":
                    return "date-time";  
                case "null":
                    return null;
                default:
                    return null;
            }
        }
    }
}
