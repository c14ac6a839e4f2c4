/*
 * Carries a merged property map together with the combined set of required property names.
 */
using System.Collections.Generic;
using Facades;

namespace App.Descriptors
{
    internal class MergedProperties
    {
        public Dictionary<string, PropertyDefinition> PropertyMap { get; set; }

        public HashSet<string> RequiredNames { get; set; }
    }
}
