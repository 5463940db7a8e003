namespace Common
{
	public static class WordwrapUtil
	{
		/// <summary>
		/// Shows table text in a label: the "\n" written in the tables becomes a line break, and
		/// the label wraps the rest at its width.
		/// </summary>
		public static void WrappedUILabel(UILabel label, string text)
		{
			if (label == null)
			{
				return;
			}
			label.text = string.IsNullOrEmpty(text) ? string.Empty : text.Replace("\\n", "\n").Replace("\r\n", "\n");
		}
	}
}
