/*
 * Pairs a service Type with a label, category and description. All fields are readonly and set in
 * the constructor, so the values never change after construction and can only be read through the
 * getters; null arguments are stored as given.
 */
using System;

namespace App.Metadata
{
	internal class ServiceEndpoint
	{
		private readonly Type serviceType;
		private readonly string label;
		private readonly string category;
		private readonly string description;

		internal ServiceEndpoint(Type serviceType, string label, string category, string description)
		{
			this.serviceType = serviceType;
			this.label = label;
			this.category = category;
			this.description = description;
		}

		public Type GetServiceType()
		{
			return serviceType;
		}

		public string GetLabel()
		{
			return label;
		}

		public string GetCategory()
		{
			return category;
		}

		public string GetDescription()
		{
			return description;
		}
	}
}
