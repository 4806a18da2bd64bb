namespace SolneRen;

/// <summary>
/// Help ▸ About for a start from the TorraNia BPU folder.
/// </summary>
public class Form2 : AboutForm
{
	public Form2()
		: base("TorraNia BPU InCal Downloader & Extractor")
	{
	}
}
