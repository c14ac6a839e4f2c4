namespace Generation;

/// <summary>
/// The project settings of a file.
/// </summary>
internal interface IProjectOptions
{
}
