/*
 * Has two modes; Standard comes first, so it is the default Mode.
 */
namespace App.Setup
{
    internal enum ErrorHandlingMode
    {
        Standard,
        Custom
    }
}
