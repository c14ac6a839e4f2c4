namespace App.Metadata;

/// <summary>
/// Capability switches of the target language that the generator reads.
/// </summary>
internal interface FeatureOptions
{
}
