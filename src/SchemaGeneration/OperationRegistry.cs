using System.Collections.Generic;

namespace SchemaGeneration
{
    /// <summary>
    /// Operations by operationId; a later registration of an id replaces the earlier one.
    /// </summary>
    internal class OperationRegistry
    {
        private readonly Dictionary<string, OperationDescriptor> _operations = new();

        public void Register(string operationId, OperationDescriptor descriptor)
        {
            _operations[operationId] = descriptor;
        }
    }
}
