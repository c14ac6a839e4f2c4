using App.Descriptors;
using Builders;

namespace Converters
{
    /// <summary>
    /// The types a model class inherits from, as its builder collects them.
    /// </summary>
    internal class ReferenceContext
    {
        private readonly BuilderContext _context;

        public ReferenceContext(BuilderContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Adds the models to the types the class extends.
        /// </summary>
        public void Include(ModelDefinition[] models)
        {
            _context.BaseTypes.AddRange(models);
        }
    }
}
