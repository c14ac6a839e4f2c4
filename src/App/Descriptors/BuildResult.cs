/*
 * Collects what SchemaMerger.Merge produces: one VisitState per merged union schema, in processing
 * order, and the set of classification flags raised across them. Both collections are handed out
 * directly, so callers add to them in place.
 */
#pragma warning disable CS1591
#pragma warning disable CS0219
#pragma warning disable CS8618
#pragma warning disable CS8601
#pragma warning disable CS8602
#pragma warning disable CS8603
#pragma warning disable CS8604
#pragma warning disable CS8625


namespace App.Descriptors
{

	using System.Collections.Generic;

	/// <summary>
	/// Holds the merged schema states and the flags found for them
	/// </summary>
	internal class BuildResult
	{
		private readonly List<VisitState> items = new List<VisitState>();

		public List<VisitState> GetItems()
		{
			return items;
		}


		private readonly HashSet<ClassificationFlag> flags = new HashSet<ClassificationFlag>();

		public HashSet<ClassificationFlag> GetFlags()
		{
			return flags;
		}
	}
}
