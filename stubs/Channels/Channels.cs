// Stand-in for the channel plug-ins (separate programs on the device): one type per registered FormType.
namespace Channels
{
	/// <summary>The NEWS channel (FormType "Channels.News").</summary>
	public class News : ChannelForm { }

	/// <summary>The WEATHER channel (FormType "Channels.Weather").</summary>
	public class Weather : ChannelForm { }

	/// <summary>The STOCKS channel (FormType "Channels.Stocks").</summary>
	public class Stocks : ChannelForm { }

	/// <summary>The SPORTS channel (FormType "Channels.Sports").</summary>
	public class Sports : ChannelForm { }

	/// <summary>The SHOWBIZ channel (FormType "Channels.Showbiz").</summary>
	public class Showbiz : ChannelForm { }

	/// <summary>The TRAVEL channel (FormType "Channels.Travel").</summary>
	public class Travel : ChannelForm { }

	/// <summary>The MAPS channel (FormType "Channels.Maps"), the program's IMappingServiceForm.</summary>
	public class Maps : ChannelForm { }

	/// <summary>The 411SRCH channel (FormType "Channels.Search"), the program's ISearchServiceForm.</summary>
	public class Search : ChannelForm { }
}
