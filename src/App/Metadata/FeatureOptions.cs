namespace App.Metadata;

/// <summary>
/// Capability switches of the target language that the generator reads.
/// </summary>
internal interface FeatureOptions
{
    /// <summary>
    /// Whether a class can extend more than one class; a model with several allOf bases then
    /// inherits from all of them.
    /// </summary>
    bool EnableMultipleInheritance { get; }

    /// <summary>
    /// Whether a type is named with its namespace instead of its simple name.
    /// </summary>
    bool UseQualifiedNames { get; }

    /// <summary>
    /// Whether a required entity member is initialized with its type name as a literal.
    /// </summary>
    bool UseCustomDefaults { get; }
}
