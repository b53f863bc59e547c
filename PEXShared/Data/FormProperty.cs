namespace PEXShared.Data
{
	/// <summary>
	/// A named value handed to a channel form before it is shown.
	/// </summary>
	public class FormProperty
	{
		public string Name;
		public object Value;

		public FormProperty(string name, object value)
		{
			this.Name = name;
			this.Value = value;
		}

		public override string ToString()
		{
			return this.Name + "=" + this.Value;
		}
	}
}
