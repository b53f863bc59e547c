namespace PEXShared.util.logging
{
	/// <summary>
	/// Message levels, as in java.util.logging: a logger writes the levels at or above its own.
	/// </summary>
	public class Level
	{
		public static readonly Level SEVERE = new Level("SEVERE", 1000);
		public static readonly Level WARNING = new Level("WARNING", 900);
		public static readonly Level INFO = new Level("INFO", 800);
		public static readonly Level CONFIG = new Level("CONFIG", 700);
		public static readonly Level FINE = new Level("FINE", 500);
		public static readonly Level FINER = new Level("FINER", 400);

		private string name;
		internal int Value;

		private Level(string name, int value)
		{
			this.name = name;
			this.Value = value;
		}

		public override string ToString()
		{
			return this.name;
		}
	}
}
