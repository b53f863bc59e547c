using System.Collections.Generic;

namespace PEXShared.Data
{
	/// <summary>
	/// Channel usage: how often each action was taken, as "channel/action=count" entries.
	/// </summary>
	public class ChannelManagement : CachedContent<ChannelManagement>
	{
		public List<string> Actions = new List<string>();

		public static void TrackAction(string channel, string action)
		{
			List<string> actions = Instance.Actions;
			string key = channel + "/" + action + "=";
			int i = actions.FindIndex(delegate(string a) { return a.StartsWith(key); });
			if (i < 0)
			{
				actions.Add(key + 1);
			}
			else
			{
				actions[i] = key + (int.Parse(actions[i].Substring(key.Length)) + 1);
			}
		}
	}
}
