/*
 * Adds typed fields to an annotation sink. The field type comes from a string expression, a
 * BindingInfo, a CLR Type, or an array or dictionary built from these. Array and dictionary forms
 * first ask the generation context for an item reference. When replacement is allowed, the
 * EmitOptions renderer is asked to render a placeholder such as "$type". If it comes back
 * unchanged the field gets the plain type; otherwise the rendered template is added with the
 * placeholder bound to the real type.
 */
using App.Bindings;
using App.Descriptors;
using Builders;
using CodeGen;
using SchemaGeneration;
using System;

namespace Converters
{
    internal class SchemaTypeWriter : ITypeWriter
    {
        private readonly IGenerationContext _definition;
        private readonly EmitOptions _renderer;

        /// <summary>
        /// Both dependencies are required and fixed for the writer's lifetime; a null argument
        /// throws ArgumentNullException at construction.
        /// </summary>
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
            // The context returns the map reference through an out parameter. The sink receives it
            // with the field name and description, with null in the third and last positions.
            _definition.GetDictType(keyType, valueType, out DictionaryItemReference dictionary);
            sink.AddProperty(dictionary, fieldName, null, description, configureComment, null);
        }

        public void WriteDictionary(IAnnotationSink sink, string fieldName, Type keyType, Type valueType, string? description, bool isRequired, Action<AnnotationOptions>? configureComment)
        {
            _definition.GetDictType(keyType, valueType, out DictionaryItemReference dictionary);
            sink.AddProperty(dictionary, fieldName, null, description, configureComment, null);
        }

        public string RenderTypeExpression(string value, bool isAllowReplacement)
        {
            if (string.IsNullOrEmpty(value)) return value;

            // Only operators with a space on each side count: "A | B" sets containsOperator, "A|B"
            // does not. Null or empty values return before the renderer is called.
            bool containsOperator = value.Contains(" | ") || value.Contains(" & ");

            return _renderer.RenderValue(value, isAllowReplacement, containsOperator);
        }

        public void AddImportsAndAnnotation(IAnnotationSink sink, string fieldName, string value, bool isAllowReplacement, bool isRequired = false, Action<AnnotationOptions> configureComment = null)
        {
            // Unlike the BindingInfo and Type overloads, the string form always goes through
            // RenderValue, with isAllowReplacement forwarded, rather than branching here.
            var rendered = RenderTypeExpression(value, isAllowReplacement);
            sink.AddProperty(rendered, fieldName, default, isRequired, configureComment);
        }

        public void AddImportsAndAnnotation(IAnnotationSink sink, string fieldName, BindingInfo value, bool isAllowReplacement, bool isRequired = false, Action<AnnotationOptions> configureComment = null)
        {
            // With replacement off, the binding becomes the field type directly and the renderer
            // is not consulted.
            if (!isAllowReplacement)
            {
                sink.AddProperty(value, fieldName, default, isRequired, configureComment);
                return;
            }

            // The result is compared with the placeholder itself; an unchanged string means there
            // is no replacement, so the field falls back to the plain binding.
            var template = _renderer.RenderValue("$type", true, false);

            if (template == "$type")
            {
                sink.AddProperty(value, fieldName, default, isRequired, configureComment);
                return;
            }

            // This AddProperty overload takes the field name first and the template second, with a
            // callback that binds "$type" to the binding as a reference.
            sink.AddProperty(fieldName, template, parameters =>
            {
                parameters.AddReference("$type", value);
            }, default, isRequired, configureComment);
        }

        public void AddImportsAndAnnotation(IAnnotationSink sink, string fieldName, Type value, bool isAllowReplacement, bool isRequired = false, Action<AnnotationOptions> configureComment = null)
        {
            if (!isAllowReplacement)
            {
                sink.AddProperty(value, fieldName, default, isRequired, configureComment);
                return;
            }

            var template = _renderer.RenderValue("$type", true, false);

            if (template == "$type")
            {
                sink.AddProperty(value, fieldName, default, isRequired, configureComment);
                return;
            }

            sink.AddProperty(fieldName, template, parameters =>
            {
                // The CLR Type overload binds the placeholder with AddType rather than
                // AddReference.
                parameters.AddType("$type", value);
            }, default, isRequired, configureComment);
        }

        public void AddImportsAndAnnotation(IAnnotationSink sink, string fieldName, string value, bool isAllowReplacement, Action<ITemplateParameters> parameters, bool isRequired = false, Action<AnnotationOptions> configureComment = null)
        {
            // The caller's parameter callback is passed through untouched, so binding any
            // placeholders in the rendered string is left to the caller.
            var rendered = RenderTypeExpression(value, isAllowReplacement);
            sink.AddProperty(fieldName, rendered, parameters, default, isRequired, configureComment);
        }

        /// <summary>
        /// The item binding is first mapped to a Java array type, whose reference the sink takes.
        /// </summary>
        public void AddArrayImportsAndAnnotation(IAnnotationSink sink, string fieldName, BindingInfo value, bool isAllowReplacement, bool isRequired = false, Action<AnnotationOptions> configureComment = null)
        {
            // The array reference is obtained before the replacement check, so the context is
            // called even when replacement is off.
            _definition.GetArrayType(value, out ArrayItemReference mapped);

            if (!isAllowReplacement)
            {
                sink.AddProperty(mapped, fieldName, default, isRequired, configureComment);
                return;
            }

            // Arrays use their own "$arrayType" placeholder, tested against the rendered result in
            // the same way as "$type".
            var template = _renderer.RenderValue("$arrayType", true, false);

            if (template == "$arrayType")
            {
                sink.AddProperty(mapped, fieldName, default, isRequired, configureComment);
                return;
            }

            sink.AddProperty(fieldName, template, parameters =>
            {
                parameters.AddReference("$arrayType", mapped);
            }, default, isRequired, configureComment);
        }

        public void AddArrayImportsAndAnnotation(IAnnotationSink sink, string fieldName, Type value, bool isAllowReplacement, bool isRequired = false, Action<AnnotationOptions> configureComment = null)
        {
            // Even for a CLR item Type the mapped result is a reference, so the template binding
            // uses AddReference, as in the BindingInfo form.
            _definition.GetArrayType(value, out ArrayItemReference mapped);

            if (!isAllowReplacement)
            {
                sink.AddProperty(mapped, fieldName, default, isRequired, configureComment);
                return;
            }

            var template = _renderer.RenderValue("$arrayType", true, false);

            if (template == "$arrayType")
            {
                sink.AddProperty(mapped, fieldName, default, isRequired, configureComment);
                return;
            }

            sink.AddProperty(fieldName, template, parameters =>
            {
                parameters.AddReference("$arrayType", mapped);
            }, default, isRequired, configureComment);
        }

        /// <summary>
        /// Key type and value binding are mapped to a Java map type, as items are for arrays.
        /// </summary>
        public void AddImportsAndAnnotation(IAnnotationSink sink, string fieldName, Type keyType, BindingInfo valueType, bool isAllowReplacement, bool isRequired = false, Action<AnnotationOptions> configureComment = null)
        {
            // Example: with replacement on and a renderer that returns "$dictionaryType"
            // unchanged, the field gets the plain map reference, just as with replacement off.
            _definition.GetDictType(keyType, valueType, out DictionaryItemReference mapped);

            if (!isAllowReplacement)
            {
                sink.AddProperty(mapped, fieldName, default, isRequired, configureComment);
                return;
            }

            var template = _renderer.RenderValue("$dictionaryType", true, false);

            if (template == "$dictionaryType")
            {
                sink.AddProperty(mapped, fieldName, default, isRequired, configureComment);
                return;
            }

            sink.AddProperty(fieldName, template, parameters =>
            {
                parameters.AddReference("$dictionaryType", mapped);
            }, default, isRequired, configureComment);
        }

        public void AddImportsAndAnnotation(IAnnotationSink sink, string fieldName, Type keyType, Type valueType, bool isAllowReplacement, bool isRequired = false, Action<AnnotationOptions> configureComment = null)
        {
            // Same flow with a CLR value type; isRequired and configureComment reach the sink on
            // every path.
            _definition.GetDictType(keyType, valueType, out DictionaryItemReference mapped);

            if (!isAllowReplacement)
            {
                sink.AddProperty(mapped, fieldName, default, isRequired, configureComment);
                return;
            }

            var template = _renderer.RenderValue("$dictionaryType", true, false);

            if (template == "$dictionaryType")
            {
                sink.AddProperty(mapped, fieldName, default, isRequired, configureComment);
                return;
            }

            sink.AddProperty(fieldName, template, parameters =>
            {
                parameters.AddReference("$dictionaryType", mapped);
            }, default, isRequired, configureComment);
        }
    }
}
