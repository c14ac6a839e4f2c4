using System;
using System.Collections.Generic;
using System.Reflection;
using CodeGen;

namespace Converters
{
    /// <summary>
    /// A class the document made from a CLR type. As a binding it stands for the class, so a
    /// placeholder bound to it becomes the class's final name.
    /// </summary>
    internal class ClassOutput : ClassFile
    {
        public ClassOutput(OutputSettings settings, Type classType)
            : base(settings)
        {
            ClassType = classType;
        }

        public Type ClassType { get; }

        /// <summary>
        /// The public instance properties, each written as a field of the class.
        /// </summary>
        public IEnumerable<PropertyInfo> Properties => ClassType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
    }
}
