/*
 * Description attribute that looks up its resource id through StringTable once, when constructed,
 * and stores the result as the description.
 */
using System;
using System.ComponentModel;
namespace Teradata.Client.Provider
{
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class TdDescriptionAttribute : DescriptionAttribute
	{
		public TdDescriptionAttribute(string resourceId) : base(resourceId)
		{
			string description = StringTable.Instance.GetString(resourceId);
			base.DescriptionValue = description;
		}
	}
}
