namespace Generation;

/// <summary>
/// A file that takes where it is written.
/// </summary>
internal interface IOutputConfigurer<T>
{
}
