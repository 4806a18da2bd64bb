/*
 * Maps numeric string ids to the form's static names and texts; ids 21012 and 21324 share the
 * dialog heading, and any unknown id throws.
 */
using System;
using SolneRen;
using SolneRen.Properties;

namespace Localization;

internal static class ResourceStrings
{
	public static string GetString(int id)
	{
		switch (id)
		{
		case 21012:
		case 21324:
			return Form_InCalExtractor.strDialogHeading;
		case 20296:
			return Form_InCalExtractor.strExtractorComponent;
		case 20326:
			return Form_InCalExtractor.strConfigFile;
		case 20356:
			return Form_InCalExtractor.strCalibrExe;
		case 21092:
			return Resources.SettingFileUnavailable;
		default:
			throw new ArgumentOutOfRangeException(nameof(id));
		}
	}
}
