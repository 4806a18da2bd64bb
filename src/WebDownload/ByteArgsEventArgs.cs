namespace WebDownload
{
	public delegate void BytesDownloadedEventHandler(ByteArgsEventArgs e);

	/// <summary>
	/// What WebDownloader reports while it downloads: the bytes downloaded so far and the total.
	/// </summary>
	public class ByteArgsEventArgs
	{
		public int downloaded;

		public int total;
	}
}
