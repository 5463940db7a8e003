namespace Common
{
	public static class StringExtensions
	{
		/// <summary>
		/// The parts joined with separator between them.
		/// </summary>
		public static string Join(string separator, params string[] parts)
		{
			return string.Join(separator, parts);
		}

		public static bool IsNullOrWhiteSpace(this string value)
		{
			return string.IsNullOrWhiteSpace(value);
		}
	}
}
