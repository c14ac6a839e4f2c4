using System;
using System.Linq;
using Microsoft.OpenApi.Extensions;
using Microsoft.OpenApi.Models;

namespace SchemaGeneration
{
    /// <summary>
    /// Name helpers shared by the registrars.
    /// </summary>
    internal class TypeNameResolver : ITypeNameResolver, Converters.IOperationNamer
    {
        public string CapitalizeFirstLetter(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return char.ToUpperInvariant(text[0]) + text.Substring(1);
        }

        /// <summary>
        /// Words split on '_', '-', '.' and spaces are joined with their first letters raised;
        /// "pet_status" gives "PetStatus" and "petStatus" stays "PetStatus".
        /// </summary>
        public string ToPascalCase(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            var words = text.Split(new[] { '_', '-', '.', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return string.Concat(words.Select(CapitalizeFirstLetter));
        }

        /// <summary>
        /// The reference path of a reference without ReferenceV3, e.g. "#/components/schemas/Pet".
        /// </summary>
        public string PrepareReferenceTypeName(ReferenceType? referenceType, string id)
        {
            return "#/components/" + (referenceType ?? ReferenceType.Schema).GetDisplayName() + "/" + id;
        }

        /// <summary>
        /// Maps a JSON type and format to the key of a built-in node: date and date-time strings
        /// give "Date", an unknown type gives "object".
        /// </summary>
        public string MapPrimitiveType(string type, string format)
        {
            switch (type)
            {
                case "string":
                    return format == "date" || format == "date-time" ? "Date" : "string";
                case "integer":
                case "number":
                case "boolean":
                case "null":
                    return type;
                default:
                    return "object";
            }
        }
    }
}
