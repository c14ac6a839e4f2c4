/*
 * Holds the parent models a collector included and the parent names it set aside.
 */
using System.Collections.Generic;
using CodeGen;

namespace App.Descriptors
{
    internal class CollectedItems
    {
        public List<ModelDefinition> Entities { get; set; } = new List<ModelDefinition>();

        public List<string> Names { get; set; } = new List<string>();
    }
}
