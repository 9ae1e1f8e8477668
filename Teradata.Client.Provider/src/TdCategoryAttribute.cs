/*
 * Category attribute that treats its argument as a resource id and looks up the displayed category
 * name through StringTable.
 */
using System;
using System.ComponentModel;
namespace Teradata.Client.Provider
{
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class TdCategoryAttribute : CategoryAttribute
	{
		public TdCategoryAttribute(string resourceId) : base(resourceId)
		{
		}

		protected override string GetLocalizedString(string value)
		{
			return StringTable.Instance.GetString(value);
		}
	}
}
