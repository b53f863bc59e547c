using System;
using System.IO;
using System.Xml.Serialization;
using PEXShared.Miscellaneous;
using PEXShared.util.logging;

namespace PEXShared.Data
{
	/// <summary>
	/// Base of the content caches: one instance per class, kept in cache/&lt;class&gt;.xml beside the
	/// program. The content server serves the XML of the same class, read with the same serializer.
	/// </summary>
	public abstract class CachedContent<T> where T : CachedContent<T>, new()
	{
		private static readonly object sync = new object();
		private static readonly XmlSerializer serializer = new XmlSerializer(typeof(T));
		private static T instance;

		/// <summary>
		/// When the content last arrived from the server (DateTime.MinValue: never).
		/// </summary>
		public DateTime DateLastUpdated;

		/// <summary>
		/// True while the next update should fetch this content again.
		/// </summary>
		public bool Refresh = true;

		public static T Instance
		{
			get
			{
				lock (sync)
				{
					return instance ?? (instance = ReadFile());
				}
			}
		}

		internal static string CacheFile
		{
			get { return Path.Combine(Configuration.CacheFolder, typeof(T).Name + ".xml"); }
		}

		private static T ReadFile()
		{
			try
			{
				if (File.Exists(CacheFile))
				{
					using (StreamReader reader = new StreamReader(CacheFile))
					{
						return (T)serializer.Deserialize(reader);
					}
				}
			}
			catch (Exception e)
			{
				Logger.global.warning("cache " + CacheFile + " unreadable: " + e.Message);
			}
			return new T();
		}

		/// <summary>
		/// Saves and drops what is held; the next use reloads it from the cache file.
		/// </summary>
		public static void Unload()
		{
			lock (sync)
			{
				SaveToCache();
				instance = null;
			}
		}

		/// <summary>
		/// Writes the loaded content to its cache file (nothing when it is not loaded).
		/// </summary>
		public static void SaveToCache()
		{
			lock (sync)
			{
				if (instance == null)
				{
					return;
				}
				try
				{
					Directory.CreateDirectory(Path.GetDirectoryName(CacheFile));
					using (StreamWriter writer = new StreamWriter(CacheFile))
					{
						serializer.Serialize(writer, instance);
					}
				}
				catch (Exception e)
				{
					Logger.global.warning("cache " + CacheFile + " not written: " + e.Message);
				}
			}
		}

		/// <summary>
		/// Reloads the content from the cache file. On the first start of a newer version the stored
		/// content is dropped and fetched again by the next update.
		/// </summary>
		public void LoadFromCache(bool bIsNewerVersion)
		{
			lock (sync)
			{
				instance = bIsNewerVersion ? new T() : ReadFile();
			}
		}

		/// <summary>
		/// With true, the next update fetches this content again.
		/// </summary>
		public void RefreshContent(bool bRefresh)
		{
			this.Refresh = bRefresh;
		}

		/// <summary>
		/// Takes the server's answer (the XML of this class) in place of the held content.
		/// </summary>
		internal static void Receive(string xml)
		{
			T received = (T)serializer.Deserialize(new StringReader(xml));
			lock (sync)
			{
				received.Merge(Instance);
				received.DateLastUpdated = DateTime.Now;
				received.Refresh = false;
				instance = received;
			}
		}

		/// <summary>
		/// Keeps what should survive from the content held before this answer arrived.
		/// </summary>
		protected virtual void Merge(T stored)
		{
		}
	}
}
