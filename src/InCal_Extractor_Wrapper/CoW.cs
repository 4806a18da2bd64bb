/*
 * Opens the configuration of the file this class's assembly was loaded from, once per instance.
 * Each value is looked up by key, and all but one of the getters add a suffix chosen by the server
 * flag.
 */
using System.Configuration;

namespace InCal_Extractor_Wrapper;

/// <summary>
/// The WebInCal server's addresses and token request bodies, for the production or the test
/// server, from the program's App.config.
/// </summary>
public class CoW
{
	private readonly KeyValueConfigurationCollection m_Settings = ConfigurationManager.OpenExeConfiguration(typeof(CoW).Assembly.Location).AppSettings.Settings;

	public string Get_GlobalAPI_URL(bool bProduction)
	{
		return Get("GlobalAPI_URL", bProduction);
	}

	public string Get_ChinaAPI_URL(bool bProduction)
	{
		return Get("ChinaAPI_URL", bProduction);
	}

	public string Get_GlobalAPI_TokenGeneration_URL(bool bProduction)
	{
		return Get("GlobalAPI_TokenGeneration_URL", bProduction);
	}

	/// <summary>
	/// This key has no _Production or _Test form, so both servers share it.
	/// </summary>
	public string Get_ChinaAPI_TokenGeneration_URL()
	{
		return m_Settings["ChinaAPI_TokenGeneration_URL"]?.Value;
	}

	public string Get_GlobalAPI_Parameters(bool bProduction)
	{
		return Get("GlobalAPI_Parameters", bProduction);
	}

	public string Get_ChinaAPI_Parameters(bool bProduction)
	{
		return Get("ChinaAPI_Parameters", bProduction);
	}

	private string Get(string strName, bool bProduction)
	{
		// Example: Get("ChinaAPI_URL", false) reads ChinaAPI_URL_Test; an absent key yields null
		// rather than an exception.
		return m_Settings[strName + (bProduction ? "_Production" : "_Test")]?.Value;
	}
}
