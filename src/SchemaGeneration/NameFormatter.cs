using System.Text;

namespace SchemaGeneration
{
    /// <summary>
    /// Turns registry keys into type names.
    /// </summary>
    internal static class NameFormatter
    {
        private const string ComponentPrefix = "#/components/schemas/";

        /// <summary>
        /// "#/components/schemas/Pets" gives "Pets" (case kept); another pointer such as
        /// "#/paths/~1pets/get/parameters/0/schema" gives its segments joined with "_"
        /// ("paths_pets_get_parameters_0_schema"); a bare name is returned unchanged.
        /// </summary>
        public static string ExtractTypeNameFromReference(string reference)
        {
            if (reference.StartsWith(ComponentPrefix))
                return reference.Substring(ComponentPrefix.Length);
            if (!reference.StartsWith("#/"))
                return reference;

            var name = new StringBuilder();
            foreach (var c in reference.Substring(2).Replace("~1", "/"))
            {
                if (char.IsLetterOrDigit(c))
                    name.Append(c);
                else if (name.Length > 0 && name[name.Length - 1] != '_')
                    name.Append('_');
            }
            return name.ToString().TrimEnd('_');
        }
    }
}
