using System;
using System.Globalization;
using System.Reflection;

namespace SydeLor.Licensing
{
	[AttributeUsageAttribute(AttributeTargets.Assembly)]
	public class ReleaseDateAttribute: Attribute
	{
		const string FORMAT = "MM.dd.yyyy";
		private readonly DateTime releaseDate;

		public ReleaseDateAttribute(string releaseDate)
		{
			this.releaseDate = GetDate(releaseDate);
		}

		public DateTime ReleaseDate
		{
			get { return this.releaseDate; }
		}

		/// <summary>
		/// The release date of an assembly; DateTime.MinValue when it has no ReleaseDateAttribute.
		/// </summary>
		public static DateTime GetValue(Assembly assembly)
		{
			var attribute = (ReleaseDateAttribute) GetCustomAttribute(assembly, typeof (ReleaseDateAttribute));
			return attribute == null ? DateTime.MinValue : attribute.ReleaseDate;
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
