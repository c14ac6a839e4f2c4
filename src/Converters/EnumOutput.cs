using System;
using CodeGen;

namespace Converters
{
    /// <summary>
    /// An enum of the document: the CLR enum type whose constants it writes. As a binding it
    /// stands for the enum, so a placeholder bound to it becomes the enum's final name.
    /// </summary>
    internal class EnumOutput : ClassFile
    {
        public EnumOutput(OutputSettings settings, Type enumType)
            : base(settings)
        {
            EnumType = enumType;
        }

        public Type EnumType { get; }
    }
}
