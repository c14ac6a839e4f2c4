/*
 * Reports whether a schema can reach itself again, walking union members, array items, map values
 * and object property types depth first. A key stays in the visited set only while its node is on
 * the current path and is removed on the way back. So a schema reached twice by separate branches
 * is not flagged; only a real loop is. Primitive and enum schemas and schemas without a key end
 * the walk.
 */
#pragma warning disable CS1591
#pragma warning disable CS0219
#pragma warning disable CS8618
#pragma warning disable CS8601
#pragma warning disable CS8602
#pragma warning disable CS8603
#pragma warning disable CS8604
#pragma warning disable CS8625


namespace Converters
{
    using System.Collections.Generic;
    using App.Descriptors;
    using Facades;

	/// <summary>
	/// Detects schemas that refer back to themselves
	/// </summary>
	internal class ReferenceCycleChecker : ICycleChecker
	{
		public bool IsCyclic(SchemaNode schema)
		{
			return IsCyclic(schema, new HashSet<string>());
		}

		private bool IsCyclic(SchemaNode schema, HashSet<string> visited)
		{
            if (schema == null)
            {
                return false;
            }

            if (schema.Kind == SchemaKind.Primitive || schema.Kind == SchemaKind.Enum)
            {
                return false;
            }

            // A schema with no key cannot be tracked, so its children are not searched.
            if (string.IsNullOrEmpty(schema.Key))
            {
                return false;
            }

            // Example: A has a property of type B and B one of type A; visited holds A and B when
            // A comes up again, so this returns true.
            if (!visited.Add(schema.Key))
            {
                return true; 
            }

            if (schema.Union?.Members != null)
            {
                foreach (var member in schema.Union.Members)
                {
                    if (IsCyclic(member, visited))
                    {
                        return true;
                    }
                }
            }

            if (schema.Array?.ItemSchema != null && IsCyclic(schema.Array.ItemSchema, visited))
            {
                return true;
            }

            if (schema.Map?.ValueSchema != null && IsCyclic(schema.Map.ValueSchema, visited))
            {
                return true;
            }

            if (schema.Object?.Properties != null)
            {
                foreach (var property in schema.Object.Properties)
                {
                    if (property.Value.TypeSchema != null && IsCyclic(property.Value.TypeSchema, visited))
                    {
                        return true;
                    }
                }
            }

            visited.Remove(schema.Key);
            return false;
        }
	}
}
