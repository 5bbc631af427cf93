using System.IO;

namespace Augmentation.Properties
{
	/// <summary>
	/// Reads the data files embedded in the library from the Resources folder.
	/// </summary>
	internal static class Resources
	{
		/// <summary>
		/// The date authority XML: days of the month, days of the week and months of each culture.
		/// </summary>
		internal static byte[] DateAuthority
		{
			get { return Read("DateAuthority.xml"); }
		}

		/// <summary>
		/// The gzip of the high-value terms, one tab-separated line a term.
		/// </summary>
		internal static byte[] HighValueDataAll_txt
		{
			get { return Read("HighValueDataAll.txt.gz"); }
		}

		/// <summary>
		/// The English words that ProperCase writes in a casing of their own.
		/// </summary>
		internal static byte[] ProperCasedWords_en
		{
			get { return Read("ProperCasedWords_en.txt"); }
		}

		private static byte[] Read(string name)
		{
			using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream(name))
			using (MemoryStream memory = new MemoryStream())
			{
				stream.CopyTo(memory);
				return memory.ToArray();
			}
		}
	}
}
