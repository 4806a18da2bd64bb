using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SolneRen;
using Xunit;

namespace Tests;

/// <summary>
/// Starts the program as a user does, through its Main, on the stand-in install, and answers its
/// message boxes from another thread: each answer is the button to press, null for the first one.
/// </summary>
public sealed class Harness : IDisposable
{
	public static readonly string Bin = Application.StartupPath;

	public static readonly string Stubs = FindStubs();

	public static readonly string Root = Path.Combine(Path.GetTempPath(), "incal-tests-" + Process.GetCurrentProcess().Id);

	public static readonly string Tools = Path.Combine(Root, "tools");

	public static readonly string ServerFolder = Path.Combine(Root, "server");

	private static Process server;

	public readonly List<string> Messages = new List<string>();

	public Func<string, string> Answer = text => null;

	public Form_InCalExtractor Form;

	/// <summary>
	/// Mono posts every WebClient event to the first UI thread of the process, so each Main runs
	/// on that one thread, in turn.
	/// </summary>
	private static readonly BlockingCollection<Action> uiThread = StartUiThread();

	private readonly ManualResetEvent mainReturned = new ManualResetEvent(false);

	private bool running = true;

	static Harness()
	{
		// The tools' registry lives in this run's own folder.
		Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
		Directory.CreateDirectory(ServerFolder);
		AppDomain.CurrentDomain.ProcessExit += (sender, e) => Server(false);
		Sh("install.sh", Bin, Tools);
		Sh("make_updater.sh", Path.Combine(Stubs, "broadcast.txt"), Path.Combine(ServerFolder, "Updater.txt"));
	}

	private Harness(bool ownThread)
	{
		Action main = () =>
		{
			try
			{
				typeof(Form_InCalExtractor).Assembly.EntryPoint.Invoke(null, null);
			}
			finally
			{
				mainReturned.Set();
			}
		};
		if (ownThread)
		{
			Thread thread = new Thread(() => main());
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
		}
		else
		{
			uiThread.Add(main);
		}
		new Thread(AnswerMessageBoxes) { IsBackground = true }.Start();
	}

	/// <summary>
	/// Runs Main and waits until the main window has loaded, or Main has returned. A Main that
	/// ends its thread's message loop by Exit runs on a thread of its own.
	/// </summary>
	public static Harness Start(bool ownThread = false)
	{
		Harness harness = new Harness(ownThread);
		harness.WaitFor(() => harness.Exited || (harness.Form = OpenForms().OfType<Form_InCalExtractor>().FirstOrDefault())?.IsHandleCreated == true);
		if (!harness.Exited)
		{
			// Handled by the message loop once Load has finished.
			IAsyncResult loaded = harness.Form.BeginInvoke((Action)delegate { });
			harness.WaitFor(() => harness.Exited || loaded.IsCompleted);
		}
		return harness;
	}

	public bool Exited => mainReturned.WaitOne(0);

	public static void Server(bool on)
	{
		if (on && server == null)
		{
			server = Process.Start(new ProcessStartInfo("python3", $"\"{Path.Combine(Stubs, "webincal_server.py")}\" \"{ServerFolder}\" 8470") { UseShellExecute = false, RedirectStandardError = true });
			Thread.Sleep(1000);
		}
		else if (!on && server != null)
		{
			server.Kill();
			server.WaitForExit();
			server = null;
		}
	}

	/// <summary>
	/// Stops the stand-in server from answering, or lets it go on.
	/// </summary>
	public static void PauseServer(bool pause)
	{
		Process.Start("kill", (pause ? "-STOP " : "-CONT ") + server.Id).WaitForExit();
	}

	public static void Sh(string script, params string[] args)
	{
		Process process = Process.Start(new ProcessStartInfo("bash", $"\"{Path.Combine(Stubs, script)}\" " + string.Join(" ", args.Select(a => $"\"{a}\""))) { UseShellExecute = false });
		process.WaitForExit();
		Assert.Equal(0, process.ExitCode);
	}

	public T Field<T>(string name)
	{
		return (T)typeof(Form_InCalExtractor).GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Form);
	}

	public void SetField(string name, object value)
	{
		typeof(Form_InCalExtractor).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Form, value);
	}

	/// <summary>
	/// Runs on the UI thread; a message box it opens is answered meanwhile.
	/// </summary>
	public T Do<T>(Func<T> action)
	{
		return (T)Form.Invoke(action);
	}

	public void Do(Action action)
	{
		Form.Invoke(action);
	}

	public object Call(string method, params object[] args)
	{
		return Do(() => typeof(Form_InCalExtractor).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(Form, args));
	}

	public void Click(string button)
	{
		Do(() => Field<Button>(button).PerformClick());
	}

	public void WaitFor(Func<bool> condition, int seconds = 60)
	{
		Stopwatch stopwatch = Stopwatch.StartNew();
		while (!condition())
		{
			Assert.True(stopwatch.Elapsed.TotalSeconds < seconds, "Timed out; messages: " + string.Join(" | ", Messages));
			Thread.Sleep(50);
		}
	}

	/// <summary>
	/// Waits for the message, then for its box to close and the code after it to return to the
	/// form's message loop, so that the next call does not run inside that box's loop.
	/// </summary>
	public void WaitForMessage(string text, int seconds = 60)
	{
		WaitFor(() => HasMessage(text), seconds);
		WaitFor(() => !OpenForms().Any(f => f.GetType().Name == "MessageBoxForm" && f.Visible), seconds);
		Do(() => { });
	}

	public bool HasMessage(string text)
	{
		lock (Messages)
		{
			return Messages.Any(m => m.Contains(text));
		}
	}

	public void ClearMessages()
	{
		lock (Messages)
		{
			Messages.Clear();
		}
	}

	public static List<Form> OpenForms()
	{
		try
		{
			return Application.OpenForms.Cast<Form>().ToList();
		}
		catch (InvalidOperationException)
		{
			return new List<Form>();
		}
	}

	private void AnswerMessageBoxes()
	{
		HashSet<Form> answered = new HashSet<Form>();
		while (running)
		{
			foreach (Form box in OpenForms().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible && !answered.Contains(f)))
			{
				answered.Add(box);
				string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
				lock (Messages)
				{
					Messages.Add(text);
				}
				string press = Answer(text);
				box.BeginInvoke((Action)delegate
				{
					box.Controls.OfType<Button>().First(b => press == null || b.Text == press).PerformClick();
				});
			}
			Thread.Sleep(50);
		}
	}

	public void Dispose()
	{
		if (!Exited && Form != null && !Form.IsDisposed)
		{
			Form.BeginInvoke((Action)Form.Close);
		}
		mainReturned.WaitOne(30000);
		running = false;
		// Frees the named mutex of that Main, so that the next Main of this process starts.
		GC.Collect();
		GC.WaitForPendingFinalizers();
	}

	/// <summary>
	/// Writes a zip of the named entries, each holding its own file name; an entry named "gz:NAME"
	/// is stored as NAME, gzip-compressed; a ".bin" entry holds 64 KB that do not compress.
	/// </summary>
	public static string MakeZip(string path, params string[] entries)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile())
		{
			foreach (string entry in entries)
			{
				string name = entry.StartsWith("gz:") ? entry.Substring(3) : entry;
				zip.AddEntry(name, entry.StartsWith("gz:") ? Gzip(Path.GetFileName(name)) : name.EndsWith(".bin") ? Filler() : Encoding.ASCII.GetBytes(Path.GetFileName(name)));
			}
			zip.Save(path);
		}
		return path;
	}

	private static byte[] Filler()
	{
		byte[] bytes = new byte[65536];
		new Random(1).NextBytes(bytes);
		return bytes;
	}

	public static byte[] Gzip(string text)
	{
		using (MemoryStream memory = new MemoryStream())
		{
			using (GZipStream gzip = new GZipStream(memory, CompressionMode.Compress))
			{
				byte[] bytes = Encoding.ASCII.GetBytes(text);
				gzip.Write(bytes, 0, bytes.Length);
			}
			return memory.ToArray();
		}
	}

	private static BlockingCollection<Action> StartUiThread()
	{
		BlockingCollection<Action> work = new BlockingCollection<Action>();
		ManualResetEvent ready = new ManualResetEvent(false);
		Thread thread = new Thread(() =>
		{
			// Binds Mono's posting of WebClient events to this thread.
			_ = new WindowsFormsSynchronizationContext();
			ready.Set();
			foreach (Action action in work.GetConsumingEnumerable())
			{
				action();
			}
		}) { IsBackground = true };
		thread.SetApartmentState(ApartmentState.STA);
		thread.Start();
		ready.WaitOne();
		return work;
	}

	private static string FindStubs()
	{
		for (DirectoryInfo dir = new DirectoryInfo(Bin); dir != null; dir = dir.Parent)
		{
			if (File.Exists(Path.Combine(dir.FullName, "stubs", "install.sh")))
			{
				return Path.Combine(dir.FullName, "stubs");
			}
		}
		throw new DirectoryNotFoundException("stubs");
	}
}
