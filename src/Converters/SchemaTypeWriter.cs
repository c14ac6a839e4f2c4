using App.Bindings;
using App.Descriptors;
using Builders;
using CodeGen;
using SchemaGeneration;
using System;

namespace Converters
{
    /// <summary>
    /// Writes annotations for type references, letting the emit options swap a type for a
    /// placeholder-driven template when replacement is allowed.
    /// </summary>
    internal class SchemaTypeWriter : ITypeWriter
    {
        private readonly IGenerationContext _definition;
        private readonly EmitOptions _renderer;

        public SchemaTypeWriter(IGenerationContext definition, EmitOptions renderer)
        {
            _definition = definition ?? throw new ArgumentNullException(nameof(definition));
            _renderer = renderer ?? throw new ArgumentNullException(nameof(renderer));
        }

        /// <summary>
        /// Writes a dictionary field of the key and value types, with the description as its
        /// comment.
        /// </summary>
        public void WriteDictionary(IAnnotationSink sink, string fieldName, Type keyType, BindingInfo valueType, string? description, bool isRequired, Action<AnnotationOptions>? configureComment)
        {
            _definition.GetDictType(keyType, valueType, out DictionaryItemReference dictionary);
            sink.AddProperty(dictionary, fieldName, null, description, configureComment, null);
        }

        public void WriteDictionary(IAnnotationSink sink, string fieldName, Type keyType, Type valueType, string? description, bool isRequired, Action<AnnotationOptions>? configureComment)
        {
            _definition.GetDictType(keyType, valueType, out DictionaryItemReference dictionary);
            sink.AddProperty(dictionary, fieldName, null, description, configureComment, null);
        }

        /// <summary>
        /// Null or empty input is returned unchanged; a value holding " | " or " &amp; " is passed
        /// to the renderer flagged as a compound type expression.
        /// </summary>
        public string RenderTypeExpression(string value, bool isAllowReplacement)
        {
            if (string.IsNullOrEmpty(value)) return value;

            bool containsOperator = value.Contains(" | ") || value.Contains(" & ");

            return _renderer.RenderValue(value, isAllowReplacement, containsOperator);
        }

        /// <summary>
        /// The string is rendered first, so the sink receives the possibly replaced expression
        /// rather than the raw value.
        /// </summary>
        public void AddImportsAndAnnotation(IAnnotationSink writer, string @namespace, string value, bool isAllowReplacement, bool appendNewLine = false, Action<AnnotationOptions> configureComment = null)
        {
            var rendered = RenderTypeExpression(value, isAllowReplacement);
            writer.AddProperty(rendered, @namespace, default, appendNewLine, configureComment);
        }

        public void AddImportsAndAnnotation(IAnnotationSink writer, string @namespace, BindingInfo value, bool isAllowReplacement, bool appendNewLine = false, Action<AnnotationOptions> configureComment = null)
        {
            // Without replacement the type is written directly and the renderer is never
            // consulted.
            if (!isAllowReplacement)
            {
                writer.AddProperty(value, @namespace, default, appendNewLine, configureComment);
                return;
            }

            // Asking the renderer for "$type" finds whether a replacement template is configured;
            // an unchanged result means none is.
            var discriminator = _renderer.RenderValue("$type", true, false);

            // No template configured, so this falls back to the same direct write as the
            // non-replacement path.
            if (discriminator == "$type")
            {
                writer.AddProperty(value, @namespace, default, appendNewLine, configureComment);
                return;
            }

            // The returned template becomes the annotation, with the original type supplied as its
            // "$type" parameter.
            writer.AddProperty(@namespace, discriminator, parameters =>
            {
                parameters.AddReference("$type", value);
            }, default, appendNewLine, configureComment);
        }

        /// <summary>
        /// Same flow as the BindingInfo overload, but for a runtime Type.
        /// </summary>
        public void AddImportsAndAnnotation(IAnnotationSink writer, string @namespace, Type value, bool isAllowReplacement, bool appendNewLine = false, Action<AnnotationOptions> configureComment = null)
        {
            if (!isAllowReplacement)
            {
                writer.AddProperty(value, @namespace, default, appendNewLine, configureComment);
                return;
            }

            var discriminator = _renderer.RenderValue("$type", true, false);

            if (discriminator == "$type")
            {
                writer.AddProperty(value, @namespace, default, appendNewLine, configureComment);
                return;
            }

            writer.AddProperty(@namespace, discriminator, parameters =>
            {
                parameters.AddType("$type", value);
            }, default, appendNewLine, configureComment);
        }

        /// <summary>
        /// Caller-supplied parameters go to the sink alongside the rendered expression; no "$type"
        /// parameter is added here.
        /// </summary>
        public void AddImportsAndAnnotation(IAnnotationSink writer, string @namespace, string value, bool isAllowReplacement, Action<IJsonObjectWriter> parameters, bool appendNewLine = false, Action<AnnotationOptions> configureComment = null)
        {
            var rendered = RenderTypeExpression(value, isAllowReplacement);
            writer.AddProperty(@namespace, rendered, parameters, default, appendNewLine, configureComment);
        }

        /// <summary>
        /// The item binding is first mapped to a Java array type, whose reference the sink takes.
        /// </summary>
        public void AddArrayImportsAndAnnotation(IAnnotationSink writer, string @namespace, BindingInfo value, bool isAllowReplacement, bool appendNewLine = false, Action<AnnotationOptions> configureComment = null)
        {
            _definition.GetArrayType(value, out ArrayItemReference capturedValue);

            if (!isAllowReplacement)
            {
                writer.AddProperty(capturedValue, @namespace, default, appendNewLine, configureComment);
                return;
            }

            // Arrays use their own "$arrayType" placeholder, so array templates can be configured
            // apart from plain types.
            var discriminator = _renderer.RenderValue("$arrayType", true, false);

            if (discriminator == "$arrayType")
            {
                writer.AddProperty(capturedValue, @namespace, default, appendNewLine, configureComment);
                return;
            }

            writer.AddProperty(@namespace, discriminator, parameters =>
            {
                parameters.AddReference("$arrayType", capturedValue);
            }, default, appendNewLine, configureComment);
        }

        /// <summary>
        /// Same flow as the BindingInfo array overload, starting from a runtime Type.
        /// </summary>
        public void AddArrayImportsAndAnnotation(IAnnotationSink writer, string @namespace, Type value, bool isAllowReplacement, bool appendNewLine = false, Action<AnnotationOptions> configureComment = null)
        {
            _definition.GetArrayType(value, out ArrayItemReference mapped);

            if (!isAllowReplacement)
            {
                writer.AddProperty(mapped, @namespace, default, appendNewLine, configureComment);
                return;
            }

            var discriminator = _renderer.RenderValue("$arrayType", true, false);

            if (discriminator == "$arrayType")
            {
                writer.AddProperty(mapped, @namespace, default, appendNewLine, configureComment);
                return;
            }

            writer.AddProperty(@namespace, discriminator, parameters =>
            {
                parameters.AddReference("$arrayType", mapped);
            }, default, appendNewLine, configureComment);
        }

        /// <summary>
        /// Key type and value binding are mapped to a Java map type, as items are for arrays.
        /// </summary>
        public void AddImportsAndAnnotation(IAnnotationSink writer, string @namespace, Type value, BindingInfo valueType, bool isAllowReplacement, bool appendNewLine = false, Action<AnnotationOptions> configureComment = null)
        {
            _definition.GetDictType(value, valueType, out DictionaryItemReference mapped);

            if (!isAllowReplacement)
            {
                writer.AddProperty(mapped, @namespace, default, appendNewLine, configureComment);
                return;
            }

            // Maps use the "$dictionaryType" placeholder, distinct from "$type" and "$arrayType".
            var discriminator = _renderer.RenderValue("$dictionaryType", true, false);

            if (discriminator == "$dictionaryType")
            {
                writer.AddProperty(mapped, @namespace, default, appendNewLine, configureComment);
                return;
            }

            writer.AddProperty(@namespace, discriminator, parameters =>
            {
                parameters.AddReference("$dictionaryType", mapped);
            }, default, appendNewLine, configureComment);
        }

        /// <summary>
        /// Same flow as the previous overload, with the value given as a runtime Type.
        /// </summary>
        public void AddImportsAndAnnotation(IAnnotationSink writer, string @namespace, Type value, Type valueType, bool isAllowReplacement, bool appendNewLine = false, Action<AnnotationOptions> configureComment = null)
        {
            _definition.GetDictType(value, valueType, out DictionaryItemReference mapped);

            if (!isAllowReplacement)
            {
                writer.AddProperty(mapped, @namespace, default, appendNewLine, configureComment);
                return;
            }

            var discriminator = _renderer.RenderValue("$dictionaryType", true, false);

            if (discriminator == "$dictionaryType")
            {
                writer.AddProperty(mapped, @namespace, default, appendNewLine, configureComment);
                return;
            }

            writer.AddProperty(@namespace, discriminator, parameters =>
            {
                parameters.AddReference("$dictionaryType", mapped);
            }, default, appendNewLine, configureComment);
        }
    }
}
