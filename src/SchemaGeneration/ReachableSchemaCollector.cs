/*
 * Chooses which registered schemas and operations make up the final ApiModel. Collect applies the
 * optional operation filter, strips header parameters the header filter rejects, and then picks
 * schemas by one of three rules. Every registered schema is kept when no operations remain. With
 * an operation filter, it runs a breadth-first walk from the operations' schemas. Without one, it
 * runs the same walk seeded with all component schemas. Both walkers use a visited set and a
 * queue, adding each node to the set when it is enqueued, so every node is expanded once and
 * reference cycles end.
 */
using App.Setup;
using CodeGen;
using Facades;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SchemaGeneration
{
    internal class ReachableSchemaCollector : IReachableSchemaCollector
    {
        private readonly OperationFilters _operationFilters;

        public ReachableSchemaCollector(OperationFilters operationFilters)
        {
            _operationFilters = operationFilters;
        }

        public ApiModel Collect(TypeRegistry typeRegistry, List<OperationContext> actions)
        {
            Dictionary<string, SchemaNode> classRegistry = typeRegistry.GetAll();
            // Without an operation filter, filteredActions is the same list object as actions, not
            // a copy.
            List<OperationContext> filteredActions = _operationFilters.GetOperationFilter() != null
                ? actions.Where(action => IsOperationIncluded(action)).ToList()
                : actions;

            // The header filter replaces each kept action's Parameters with a new list. The
            // OperationContext objects are shared with the caller, so the trimmed lists are
            // visible through the input list too.
            if (_operationFilters.GetHeaderFilter() != null)
            {
                foreach (var action in filteredActions)
                {
                    action.Parameters = action.Parameters.Where(parameter => IsHeaderIncluded(parameter, action)).ToList();
                }
            }

            List<SchemaNode> referencedClasses;
            // If no operations remain, including when the filter rejected every one, all
            // registered schemas are returned.
            if (filteredActions.Any())
            {
                // An operation filter narrows the model to schemas reachable from the kept
                // operations. Without one, component schemas are kept even when no operation uses
                // them.
                referencedClasses = _operationFilters.GetOperationFilter() != null
                    ? ExpandReferences(filteredActions, classRegistry)
                    : ExpandWithAllComponents(filteredActions, classRegistry);
            }
            else
            {
                referencedClasses = classRegistry.Values.ToList();
            }

            var result = new ApiModel
            {
                Schemas = referencedClasses,
            };
            // Operations are set after filtering, so the model receives the header-trimmed
            // parameter lists.
            result.SetOperations(filteredActions);

            return result;
        }

        /// <summary>
        /// Finds schemas reachable from the operations, breadth first. Seeds are the response's
        /// TypeSchema and ItemSchema plus each parameter's TypeSchema and ItemSchema. Example: an
        /// operation returning Order, whose property is the array OrderLines with item
        /// OrderLineItem, enqueues Order. Expanding Order adds OrderLines, expanding that adds
        /// OrderLineItem, and the result holds all three.
        /// </summary>
        private List<SchemaNode> ExpandReferences(List<OperationContext> actions, Dictionary<string, SchemaNode> classRegistry)
        {
            var visited = new HashSet<SchemaNode>();
            var queue = new Queue<SchemaNode>();

            foreach (var action in actions)
            {
                // A null Response or ExplicitSchema makes the null-conditional chain false, so
                // that operation contributes no response seed.
                if (action.Response?.ExplicitSchema?.TypeSchema != null)
                {
                    var responseType = action.Response.ExplicitSchema.TypeSchema;
                    if (!visited.Contains(responseType))
                    {
                        queue.Enqueue(responseType);
                        visited.Add(responseType);
                    }
                }

                if (action.Response?.ExplicitSchema?.ItemSchema != null)
                {
                    var responseType = action.Response.ExplicitSchema.ItemSchema;
                    if (!visited.Contains(responseType))
                    {
                        queue.Enqueue(responseType);
                        visited.Add(responseType);
                    }
                }

                foreach (var parameter in action.Parameters)
                {
                    if (parameter.ExplicitSchema?.TypeSchema != null)
                    {
                        var parameterType = parameter.ExplicitSchema.TypeSchema;
                        if (!visited.Contains(parameterType))
                        {
                            queue.Enqueue(parameterType);
                            visited.Add(parameterType);
                        }
                    }

                    if (parameter.ExplicitSchema?.ItemSchema != null)
                    {
                        var parameterType = parameter.ExplicitSchema.ItemSchema;
                        if (!visited.Contains(parameterType))
                        {
                            queue.Enqueue(parameterType);
                            visited.Add(parameterType);
                        }
                    }
                }
            }

            while (queue.Count > 0)
            {
                var currentClass = queue.Dequeue();

                // Object nodes fan out to each property's type, item and value schema. The three
                // links are checked independently, so a property can contribute up to three nodes.
                if (currentClass.Kind == SchemaKind.Object)
                {
                    if (currentClass.Object?.Properties != null)
                    {
                        foreach (var property in currentClass.Object.Properties.Values)
                        {
                            if (property.TypeSchema != null && !visited.Contains(property.TypeSchema))
                            {
                                queue.Enqueue(property.TypeSchema);
                                visited.Add(property.TypeSchema);
                            }
                            if (property.ItemSchema != null && !visited.Contains(property.ItemSchema))
                            {
                                queue.Enqueue(property.ItemSchema);
                                visited.Add(property.ItemSchema);
                            }
                            if (property.ValueSchema != null && !visited.Contains(property.ValueSchema))
                            {
                                queue.Enqueue(property.ValueSchema);
                                visited.Add(property.ValueSchema);
                            }
                        }
                    }
                }

                // Array nodes follow only their ItemSchema link.
                if (currentClass.Kind == SchemaKind.Array)
                {

                    if (currentClass.Array?.ItemSchema != null && !visited.Contains(currentClass.Array.ItemSchema))
                    {
                        queue.Enqueue(currentClass.Array.ItemSchema);
                        visited.Add(currentClass.Array.ItemSchema);
                    }
                }

                // Union nodes follow each member, skipping null entries in the member list.
                if (currentClass.Kind == SchemaKind.Union)
                {


                    if (currentClass.Union?.Members is not null)
                    {
                        foreach (var type in currentClass.Union.Members)
                        {
                            if (type != null && !visited.Contains(type))
                            {
                                queue.Enqueue(type);
                                visited.Add(type);
                            }
                        }
                    }
                }


                // This second Object check follows the extended base from Composition, so an
                // object keeps both its property links and its base link.
                if (currentClass.Kind == SchemaKind.Object)
                {
                    if (currentClass.Composition?.Extended != null && !visited.Contains(currentClass.Composition.Extended))
                    {
                        queue.Enqueue(currentClass.Composition.Extended);
                        visited.Add(currentClass.Composition.Extended);
                    }
                }

                // Enum nodes follow EnumDetails.BaseClass. Nodes of any kind not checked here have
                // no outgoing links, so their branch ends.
                if (currentClass.Kind == SchemaKind.Enum)
                {
                    if (currentClass.EnumDetails?.BaseClass != null && !visited.Contains(currentClass.EnumDetails.BaseClass))
                    {
                        queue.Enqueue(currentClass.EnumDetails.BaseClass);
                        visited.Add(currentClass.EnumDetails.BaseClass);
                    }
                }
            }

            // The result holds every node that was ever enqueued, seeds included.
            return visited.ToList();
        }

        /// <summary>
        /// Same walk as ExpandReferences, but first seeded with every schema whose key starts
        /// with "#/components/schemas/", so all component schemas are kept even if unused.
        /// </summary>
        private List<SchemaNode> ExpandWithAllComponents(List<OperationContext> actions, Dictionary<string, SchemaNode> classRegistry)
        {
            var visited = new HashSet<SchemaNode>();
            var queue = new Queue<SchemaNode>();

            // Seeding tests each node's own Key against the components prefix, not the dictionary
            // key. A node stored under several keys is enqueued once because of the visited check.
            foreach (var key in classRegistry.Keys)
            {
                if (classRegistry[key].Key.StartsWith("#/components/schemas/"))
                {
                    if (!visited.Contains(classRegistry[key]))
                    {
                        queue.Enqueue(classRegistry[key]);
                        visited.Add(classRegistry[key]);
                    }
                }
            }

            // Operation seeds are added on top of the component seeds; any already visited are
            // skipped.
            foreach (var action in actions)
            {
                if (action.Response?.ExplicitSchema?.TypeSchema != null)
                {
                    var responseType = action.Response.ExplicitSchema.TypeSchema;
                    if (!visited.Contains(responseType))
                    {
                        queue.Enqueue(responseType);
                        visited.Add(responseType);
                    }
                }

                if (action.Response?.ExplicitSchema?.ItemSchema != null)
                {
                    var responseType = action.Response.ExplicitSchema.ItemSchema;
                    if (!visited.Contains(responseType))
                    {
                        queue.Enqueue(responseType);
                        visited.Add(responseType);
                    }
                }

                foreach (var parameter in action.Parameters)
                {
                    if (parameter.ExplicitSchema?.TypeSchema != null)
                    {
                        var parameterType = parameter.ExplicitSchema.TypeSchema;
                        if (!visited.Contains(parameterType))
                        {
                            queue.Enqueue(parameterType);
                            visited.Add(parameterType);
                        }
                    }

                    if (parameter.ExplicitSchema?.ItemSchema != null)
                    {
                        var parameterType = parameter.ExplicitSchema.ItemSchema;
                        if (!visited.Contains(parameterType))
                        {
                            queue.Enqueue(parameterType);
                            visited.Add(parameterType);
                        }
                    }
                }
            }

            // Expansion follows the same links as ExpandReferences, so anything reachable from a
            // component or an operation is kept.
            while (queue.Count > 0)
            {
                var currentClass = queue.Dequeue();

                if (currentClass.Kind == SchemaKind.Object)
                {
                    if (currentClass.Object?.Properties != null)
                    {
                        foreach (var property in currentClass.Object.Properties.Values)
                        {
                            if (property.TypeSchema != null && !visited.Contains(property.TypeSchema))
                            {
                                queue.Enqueue(property.TypeSchema);
                                visited.Add(property.TypeSchema);
                            }
                            if (property.ItemSchema != null && !visited.Contains(property.ItemSchema))
                            {
                                queue.Enqueue(property.ItemSchema);
                                visited.Add(property.ItemSchema);
                            }
                            if (property.ValueSchema != null && !visited.Contains(property.ValueSchema))
                            {
                                queue.Enqueue(property.ValueSchema);
                                visited.Add(property.ValueSchema);
                            }
                        }
                    }
                }

                if (currentClass.Kind == SchemaKind.Array)
                {

                    if (currentClass.Array?.ItemSchema != null && !visited.Contains(currentClass.Array.ItemSchema))
                    {
                        queue.Enqueue(currentClass.Array.ItemSchema);
                        visited.Add(currentClass.Array.ItemSchema);
                    }
                }


                if (currentClass.Kind == SchemaKind.Union)
                {

                    if (currentClass.Union?.Members is not null)
                    {

                        foreach (var type in currentClass.Union.Members)
                        {
                            if (type != null && !visited.Contains(type))
                            {
                                queue.Enqueue(type);
                                visited.Add(type);
                            }
                        }

                    }
                }

                if (currentClass.Kind == SchemaKind.Object)
                {
                    if (currentClass.Composition?.Extended != null && !visited.Contains(currentClass.Composition.Extended))
                    {
                        queue.Enqueue(currentClass.Composition.Extended);
                        visited.Add(currentClass.Composition.Extended);
                    }
                }

                if (currentClass.Kind == SchemaKind.Enum)
                {
                    if (currentClass.EnumDetails?.BaseClass != null && !visited.Contains(currentClass.EnumDetails.BaseClass))
                    {
                        queue.Enqueue(currentClass.EnumDetails.BaseClass);
                        visited.Add(currentClass.EnumDetails.BaseClass);
                    }
                }
            }

            return visited.ToList();
        }

        /// <summary>
        /// Only reached when an operation filter is set. The delegate is fetched again on each
        /// call.
        /// </summary>
        private bool IsOperationIncluded(OperationContext action)
        {
            return _operationFilters.GetOperationFilter()(action);
        }

        /// <summary>
        /// Non-header parameters are always kept. A header parameter is kept only when the header
        /// filter accepts a context built from that parameter and its operation.
        /// </summary>
        private bool IsHeaderIncluded(ParameterDescriptor parameter, OperationContext action)
        {
            return parameter.Location != ParameterLocation.Header
                || _operationFilters.GetHeaderFilter()(new HeaderFilterContext(parameter, action));
        }
    }
}
