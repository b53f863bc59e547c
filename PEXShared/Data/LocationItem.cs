namespace PEXShared.Data
{
	/// <summary>
	/// A weather location. Multiple: a place with a multi-day forecast; Single: a one-line
	/// current report.
	/// </summary>
	public class LocationItem
	{
		public enum LocationTypeEnum { Single, Multiple }

		public string LocationDesc = string.Empty;
		public LocationTypeEnum LocType;
	}
}
