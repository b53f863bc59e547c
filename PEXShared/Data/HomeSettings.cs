namespace PEXShared.Data
{
	/// <summary>
	/// The home-screen plug-in's settings.
	/// </summary>
	public static class HomeSettings
	{
		/// <summary>
		/// The location whose weather the home screen shows.
		/// </summary>
		public static string WeatherLocation
		{
			get { return ExpressSettings.Get("WeatherLocation"); }
		}
	}
}
