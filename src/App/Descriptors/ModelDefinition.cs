using Builders;
using CodeGen;

namespace App.Descriptors
{
    /// <summary>
    /// A model class of the document: the builder state its members are written into. As a
    /// binding it stands for the class, so a placeholder bound to it becomes the class's final
    /// name.
    /// </summary>
    internal class ModelDefinition : ClassFile
    {
        public ModelDefinition(OutputSettings settings, BuilderContext context)
            : base(settings)
        {
            Context = context;
        }

        public BuilderContext Context { get; }
    }
}
