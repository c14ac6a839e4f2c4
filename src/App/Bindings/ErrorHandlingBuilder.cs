/*
 * Builds ErrorHandlingOptions in Custom mode by mapping status codes to actions: the three fluent
 * methods share Set, which writes into the options' handler table, and Build returns that same
 * instance, so later calls still change it.
 */
using App.Setup;
using EvteNia.Http.Shared.Options.Fluent.Capabilities;

namespace App.Bindings
{
	/// <summary>
	/// Collects an action per status code; a code given again keeps its latest action.
	/// </summary>
	internal class ErrorHandlingBuilder : IErrorHandlingBuilder
	{
		private readonly ErrorHandlingOptions options = new ErrorHandlingOptions { Mode = ErrorHandlingMode.Custom };

		public IErrorHandlingBuilder ReturnNullFor(params int[] statusCodes)
		{
			return Set(statusCodes, StatusAction.Ignore);
		}

		public IErrorHandlingBuilder ReturnErrorFor(params int[] statusCodes)
		{
			return Set(statusCodes, StatusAction.ReturnError);
		}

		public IErrorHandlingBuilder ThrowFor(params int[] statusCodes)
		{
			return Set(statusCodes, StatusAction.Throw);
		}

		public ErrorHandlingOptions Build()
		{
			return options;
		}

		private IErrorHandlingBuilder Set(int[] statusCodes, StatusAction action)
		{
			// Writes in call order, so ThrowFor(404) after ReturnNullFor(404) leaves 404 as Throw;
			// an empty array changes nothing.
			foreach (var code in statusCodes)
				options.GetStatusHandlers()[code] = action;
			return this;
		}
	}
}
