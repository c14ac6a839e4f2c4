namespace Generation;

/// <summary>
/// A file that takes project settings.
/// </summary>
internal interface IProjectConfigurer<T>
{
}
