/*
 * Filters the type source down to flagged model types and returns either their names or the types
 * themselves. A type is flagged when it is a ModelType whose Definition implements IFlagged with
 * IsFlagged true; every other type is left out. The filter and name delegates live in static
 * fields of a nested singleton and are created on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Services;

namespace CodeGeneration
{
    internal class TypeListProvider : ITypeListProvider
    {
        private readonly ITypeSource typeSource;
        public TypeListProvider(ITypeSource typeSource)
        {
            this.typeSource = typeSource;
        }
        public List<string> GetFlaggedTypeNames()
        {
            // Uses Type.Name, so entries carry no namespace and two flagged types from different
            // namespaces can give the same name.
            return typeSource.GetTypes().Where(TypeSelectors.flaggedTypePredicate ?? (TypeSelectors.flaggedTypePredicate = TypeSelectors.Instance.IsFlaggedType)).Select(TypeSelectors.typeNameSelector ?? (TypeSelectors.typeNameSelector = TypeSelectors.Instance.SelectTypeName)).ToList();
        }
        public List<Type> GetFlaggedTypes()
        {
            return typeSource.GetTypes().Where(TypeSelectors.flaggedEntityPredicate ?? (TypeSelectors.flaggedEntityPredicate = TypeSelectors.Instance.IsFlaggedEntityType)).ToList();
        }
        [Serializable]
        private sealed class TypeSelectors
        {
            public static Func<Type, bool> flaggedTypePredicate;
            public static Func<Type, string> typeNameSelector;
            public static Func<Type, bool> flaggedEntityPredicate;
            public static readonly TypeSelectors Instance = new();
            public TypeSelectors()
            {
            }
            internal bool IsFlaggedType(Type type)
            {
                ModelType modelType = type as ModelType;
                if (modelType != null)
                {
                    IFlagged flagged = modelType.Definition as IFlagged;
                    if (flagged != null)
                    {
                        return flagged.IsFlagged;
                    }
                }
                return false;
            }
            internal string SelectTypeName(Type type)
            {
                return type.Name;
            }
            /// <summary>
            /// Applies the same test as IsFlaggedType, so GetFlaggedTypes returns exactly the types
            /// whose names GetFlaggedTypeNames lists.
            /// </summary>
            internal bool IsFlaggedEntityType(Type type)
            {
                ModelType modelType = type as ModelType;
                if (modelType != null)
                {
                    IFlagged flagged = modelType.Definition as IFlagged;
                    if (flagged != null)
                    {
                        return flagged.IsFlagged;
                    }
                }
                return false;
            }
        }
    }
}
