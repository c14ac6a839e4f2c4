using System.Linq;
using App.Setup;

namespace SchemaGeneration
{
    /// <summary>
    /// Writes the Java method header of an operation on one line, e.g.
    /// <c>    public $returnType getPet($paramIdType id)</c>. Names and types are those the method
    /// body and the bound placeholders use, so the engine can resolve them.
    /// </summary>
    internal class TemplatedMethodNameGenerator : ISignatureGenerator
    {
        private readonly IReturnTypeGenerator _returnTypeGenerator;

        public TemplatedMethodNameGenerator(IReturnTypeGenerator returnTypeGenerator)
        {
            _returnTypeGenerator = returnTypeGenerator;
        }

        /// <summary>
        /// The name is the JavaMethodName extension when set (a naming rule or a collision suffix
        /// put it there), otherwise the name derived from the operation id. The path, query and
        /// header parameters come in the order of the specification, then the request body.
        /// </summary>
        public string GenerateSignature(ApiOperation operation)
        {
            var name = operation.GetExtensions().TryGetValue("JavaMethodName", out var methodName) && !string.IsNullOrEmpty(methodName)
                ? methodName
                : ClientClassGenerator.CreateCamelCaseMethodName(operation.GetOperationId());

            var parameters = operation.GetParameters()
                .Where(p => p.GetLocation() == ParameterLocation.Path || p.GetLocation() == ParameterLocation.Query || p.GetLocation() == ParameterLocation.Header)
                .Select(p => $"{GetParameterType(p)} {p.VariableName ?? RestClientCodeGenerator.GetValueAccessorExpression(p.Name)}")
                .ToList();
            if (operation.RequestBody != null)
            {
                parameters.Add((operation.RequestBody.GetSchemaType() != null ? "$requestBodyType" : "Object") + " requestBody");
            }

            return $"    public {_returnTypeGenerator.GetReturnType(operation)} {name}({string.Join(", ", parameters)})";
        }

        /// <summary>
        /// The placeholder ParameterReferenceNamer assigned, or else the one the client generator
        /// binds for every typed parameter. Both stand for reference types, so an optional
        /// parameter can be null.
        /// </summary>
        private static string GetParameterType(OperationParameter parameter)
        {
            if (!string.IsNullOrEmpty(parameter.GetTemplateReference()))
            {
                return parameter.GetTemplateReference()!;
            }

            return parameter.GetSchemaType() != null ? "$param" + (parameter.OriginalName ?? parameter.Name) + "Type" : "Object";
        }
    }
}
