/*
 * Writes each property declaration with Java validation and JSON annotations derived from the
 * property's name, JSON name and schema constraints. ApplyAnnotations builds the annotation
 * strings first, then hands them to the sink through a builder callback. It picks the AddProperty
 * overload by whether the property type is a BindingInfo or a CLR Type. When it is neither, the
 * context's fallback runs instead.
 */
namespace Converters
{
    using Builders;
    using App.Descriptors;
    using System.Collections.Generic;
    using System.Linq;
    using System;

    /// <summary>
    /// Java property generator.
    /// </summary>
    internal class JavaValidationAnnotator : IAnnotationWriter
    {
        /// <summary>
        /// Emits the property declaration with its Java annotations.
        /// </summary>
        public void ApplyAnnotations(IPropertyContext context, IAnnotationSink sink)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // The list is built once, before the type checks, so both AddProperty branches attach
            // the same annotations in the same order.
            var annotations = BuildAnnotations(context);

            // BindingInfo is tried before Type; the two branches differ only in which AddProperty
            // overload receives the type.
            var binding = context.PropertyType as BindingInfo;
            if (binding != null)
            {
                sink.AddProperty(
                    binding,
                    context.GetName(),
                    false,
                    context.GetDescription(),
                    null,
                    builder =>
                    {
                        foreach (var annotation in annotations)
                        {
                            builder.AddAnnotation(annotation);
                        }
                    }
                );
                return;
            }

            var valueType = context.PropertyType as Type;
            if (valueType != null)
            {
                sink.AddProperty(
                    valueType,
                    context.GetName(),
                    false,
                    context.GetDescription(),
                    null,
                    builder =>
                    {
                        foreach (var annotation in annotations)
                        {
                            builder.AddAnnotation(annotation);
                        }
                    }
                );
                return;
            }

            // With no usable property type and no fallback set, nothing is written for this
            // property.
            context.Fallback?.Invoke();
        }

        private List<string> BuildAnnotations(IPropertyContext context)
        {
            // The order in this list is the order in the output: @JsonProperty, @NotNull, @Size,
            // @Pattern, @Min, @Max, @Email.
            var annotations = new List<string>();

            // @JsonProperty if name differs
            if (!string.IsNullOrEmpty(context.JsonName) && context.JsonName != context.GetName())
            {
                // The comparison is ordinal and case-sensitive, so a JSON name that differs only
                // in case still gets @JsonProperty; quotes and backslashes in it are escaped for
                // the Java string literal.
                annotations.Add($"@JsonProperty(\"{EscapeJavaString(context.JsonName)}\")");
            }

            // Every validation annotation, @NotNull included, sits inside this check, so a
            // required property with null constraints gets no @NotNull.
            if (context.GetConstraints() != null)
            {
                // @NotNull
                if (context.IsRequired())
                {
                    annotations.Add("@NotNull");
                }

                // @Size
                if (context.GetConstraints().MinLength() is not null || context.GetConstraints().MaxLength() is not null)
                {
                    // Only the bounds that are present are listed, so MinLength 1 alone gives
                    // @Size(min = 1), and MinLength 1 with MaxLength 10 gives @Size(min = 1, max =
                    // 10).
                    var constraints = new List<string>();
                    if (context.GetConstraints().MinLength() is not null)
                        constraints.Add($"min = {context.GetConstraints().MinLength()}");
                    if (context.GetConstraints().MaxLength() is not null)
                        constraints.Add($"max = {context.GetConstraints().MaxLength()}");
                    
                    annotations.Add($"@Size({string.Join(", ", constraints)})");
                }

                // @Pattern
                if (!string.IsNullOrEmpty(context.GetConstraints().Pattern()))
                {
                    annotations.Add($"@Pattern(regexp = \"{EscapeJavaString(context.GetConstraints().Pattern())}\")");
                }

                // @Min
                if (context.GetConstraints().MinimumValue() is { } min)
                {
                    // A bound outside the long range produces no @Min at all.
                    if (min is >= long.MinValue and <= long.MaxValue)
                    {
                        // The cast drops any fractional part toward zero, so a minimum of 2.9 is
                        // written as @Min(2).
                        var truncated = (long)min;
                        // Java int literals cannot go beyond the int range, so a bound like
                        // 3000000000 gets the long suffix: @Min(3000000000L).
                        var suffix = (truncated < int.MinValue || truncated > int.MaxValue) ? "L" : "";
                        // Invariant, so a negative bound keeps the ASCII minus in any culture.
                        annotations.Add(FormattableString.Invariant($"@Min({truncated}{suffix})"));
                    }
                }

                // @Max
                if (context.GetConstraints().MaximumValue() is { } max)
                {
                    if (max is >= long.MinValue and <= long.MaxValue)
                    {
                        // This uses the same range, truncation and suffix rules as @Min; for
                        // example, -5000000000 becomes @Max(-5000000000L).
                        var truncated = (long)max;
                        var suffix = (truncated < int.MinValue || truncated > int.MaxValue) ? "L" : "";
                        annotations.Add(FormattableString.Invariant($"@Max({truncated}{suffix})"));
                    }
                }

                // @Email
                if (context.GetConstraints().Format() == "email")
                {
                    // The format must equal "email" exactly, with matching case, and the
                    // annotation is written with its fully qualified Jakarta name.
                    annotations.Add("@jakarta.validation.constraints.Email");
                }
            }

            return annotations;
        }

        private static string EscapeJavaString(string value)
        {
            // Backslashes are doubled before quotes are escaped. In the reverse order, the
            // backslash added for each quote would be doubled too, so a"b would become a\\"b
            // instead of a\"b.
            return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
    }
}
