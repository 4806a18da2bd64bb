using System;
using System.IO;
using InCal_Extractor_Wrapper;
using SolneRen;
using Xunit;

namespace Tests;

/// <summary>
/// The rules of the support-file copy, through the form's CheckInScope; BSETTINGS.xml names 28
/// and 112 as devices that need decompression.
/// </summary>
public class CheckInScopeTests
{
	private const int TorraNia = 1, Ats = 2, Engineering = 4;

	[Fact]
	public void EachToolGetsTheFileItsRulesAllow()
	{
		string folder = Directory.CreateDirectory(Path.Combine(Harness.Root, "scope")).FullName;
		string compressed28 = Write(folder, "28.a.DFA", Harness.Gzip("dfa 28"));
		string compressed30 = Write(folder, "30.a.DFA", Harness.Gzip("dfa 30"));
		string plain112 = Write(folder, "112.a.DFA", new byte[] { 1, 2, 3 });
		string plain30 = Write(folder, "30.b.DFA", new byte[] { 4, 5, 6 });
		Harness.Server(false);
		using Harness h = Harness.Start();
		string Scope(string file, int tool) => (string)h.Call("CheckInScope", Path.GetFileName(file), file, Enum.ToObject(typeof(Form_InCalExtractor).GetNestedType("EtoolsGroup", System.Reflection.BindingFlags.NonPublic), tool));
		Global_Variable.DeviceId.Clear();

		// Compressed, for a device that needs decompression: the Engineering Tool gets a
		// decompressed copy, the other tools the file itself.
		string copy = Scope(compressed28, Engineering);
		Assert.NotEqual(compressed28, copy);
		Assert.Equal("dfa 28", File.ReadAllText(copy));
		Assert.Equal(compressed28, Scope(compressed28, TorraNia));
		// Compressed, for a device that does not need it: skipped, and its name recorded once.
		Assert.Equal("", Scope(compressed30, TorraNia));
		Assert.Equal("", Scope(compressed30, Engineering));
		Assert.Equal(new[] { "30.a.DFA" }, Global_Variable.DeviceId);
		// Plain, for a device that needs decompression: TorraNia takes it only with backwards
		// compatibility; ATS takes it.
		Assert.Equal(plain112, Scope(plain112, TorraNia));
		Assert.Equal(plain112, Scope(plain112, Ats));
		h.SetField("m_bBackwardsCompatibility", false);
		Assert.Equal("", Scope(plain112, Engineering));
		Assert.Equal(new[] { "30.a.DFA", "112.a.DFA" }, Global_Variable.DeviceId);
		// Plain, for a device that does not need it: taken as it is.
		Assert.Equal(plain30, Scope(plain30, Engineering));
		// Only a download clears the skipped names.
		Global_Variable.DeviceId.Clear();
	}

	private static string Write(string folder, string name, byte[] data)
	{
		string path = Path.Combine(folder, name);
		File.WriteAllBytes(path, data);
		return path;
	}
}
