using System;
using System.Reflection;
using System.Windows.Forms;
using ERWon;
using Xunit;

// The program's windows live on one thread under Mono, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ERWon.Tests
{
	/// <summary>
	/// Starts the program's main window as Main does (shown, not modal) and reaches its
	/// private menu items and handlers, so that tests go through the program's own code.
	/// </summary>
	public class Harness : IDisposable
	{
		public MainForm Main = new MainForm();

		public Harness()
		{
			Main.Show();
			Application.DoEvents();
		}

		public T Field<T>(string Name)
		{
			return (T)typeof(MainForm).GetField(Name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(Main);
		}

		public void Menu(string Name)
		{
			Field<MenuItem>(Name).PerformClick();
			Application.DoEvents();
		}

		public object Call(string Name, params object[] Args)
		{
			return typeof(MainForm).GetMethod(Name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Main, Args);
		}

		public Document NewDocument()
		{
			Menu("New");
			return Main.GetActiveDocument();
		}

		public void Dispose()
		{
			foreach (Form child in Main.MdiChildren)
				((Document)((MdiChild)child).DocElement).Changed = false;
			Main.Close();
			Main.Dispose();
		}
	}
}
