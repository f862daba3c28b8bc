using System;
using System.Globalization;

namespace SydeLor.RGreatEx.Common
{
	[AttributeUsageAttribute(AttributeTargets.Assembly)]
	public class ReleaseInfoAttribute: Attribute
	{
		const string FORMAT = "MM.dd.yyyy";
		private readonly DateTime releaseDate;

		public ReleaseInfoAttribute(string releaseDate)
		{
			this.releaseDate = GetDate(releaseDate);
		}

		public DateTime ReleaseDate
		{
			get { return this.releaseDate; }
		}

		public static DateTime GetDate(string dateTime)
		{
			DateTime result;
			if (DateTime.TryParseExact(dateTime, FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
				return result;

			// An unparsable or null date falls back to twenty days before the current time, so the
			// value changes with each run rather than failing.
			return DateTime.Now.AddDays(-20);
		}
	}
}
