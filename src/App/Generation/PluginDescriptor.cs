/*
 * Declares PluginDescriptor, an internal App.Generation class with no members or state.
 */
namespace App.Generation;

internal class PluginDescriptor
{
}
