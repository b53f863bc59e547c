using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

using PEXShared.Miscellaneous;
using PEXShared.util.logging;

namespace PEXShared.Controls.DataEntry
{
	/// <summary>
	/// The last values typed into RenderedControl fields, kept per "Form.Field" key and saved in
	/// cache/RenderedFieldCache.xml beside the program.
	/// </summary>
	public static class RenderedFieldCache
	{
		private const string FileName = "RenderedFieldCache.xml";
		private static readonly XmlSerializer serializer = new XmlSerializer(typeof(List<DictionaryEntry>));
		private static Dictionary<string, string> values;

		public static void SaveToCache()
		{
			if (values != null)
			{
				Save(FileName, values);
			}
		}

		/// <summary>
		/// The cached value of the key, or null when there is none.
		/// </summary>
		internal static string Get(string key)
		{
			string value;
			if (values == null)
			{
				values = Load(FileName);
			}
			return values.TryGetValue(key, out value) ? value : null;
		}

		internal static void Set(string key, string value)
		{
			if (values == null)
			{
				values = Load(FileName);
			}
			values[key] = value;
		}

		/// <summary>
		/// Reads a name/value list from the cache folder; empty when the file is missing or bad.
		/// </summary>
		internal static Dictionary<string, string> Load(string fileName)
		{
			Dictionary<string, string> read = new Dictionary<string, string>();
			string file = Path.Combine(Configuration.CacheFolder, fileName);
			if (File.Exists(file))
			{
				try
				{
					using (FileStream fs = File.OpenRead(file))
					{
						foreach (DictionaryEntry de in (List<DictionaryEntry>)serializer.Deserialize(fs))
						{
							read[(string)de.Key] = (string)de.Value;
						}
					}
				}
				catch (InvalidOperationException ex)
				{
					Logger.global.warning("Cannot read " + file + ": " + ex.Message);
				}
			}
			return read;
		}

		internal static void Save(string fileName, Dictionary<string, string> data)
		{
			string folder = Configuration.CacheFolder;
			Directory.CreateDirectory(folder);
			List<DictionaryEntry> list = new List<DictionaryEntry>();
			foreach (KeyValuePair<string, string> pair in data)
			{
				list.Add(new DictionaryEntry(pair.Key, pair.Value));
			}
			using (FileStream fs = File.Create(Path.Combine(folder, fileName)))
			{
				serializer.Serialize(fs, list);
			}
		}
	}
}
