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

		/// <summary>
		/// Presses toolbar button Index (0 Selection ... 7 Zoom reset), as a click on it does.
		/// </summary>
		public void Tool(int Index)
		{
			ToolBar bar = Field<ToolBar>("toolBar1");
			Call("ToolBar_Click", bar, new ToolBarButtonClickEventArgs(bar.Buttons[Index]));
		}

		/// <summary>
		/// The canvas of the active diagram window.
		/// </summary>
		public ERWon.Control Canvas()
		{
			return (ERWon.Control)typeof(MdiChild).GetField("m_Control", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main.ActiveMdiChild);
		}

		/// <summary>
		/// Raises a mouse event (OnMouseDown, OnMouseMove, OnMouseUp) on the canvas at client X, Y.
		/// </summary>
		public void Mouse(string Event, int X, int Y)
		{
			typeof(System.Windows.Forms.Control).GetMethod(Event, BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(Canvas(), new object[] { new MouseEventArgs(MouseButtons.Left, 1, X, Y, 0) });
		}

		public void Click(int X, int Y)
		{
			Mouse("OnMouseDown", X, Y);
			Mouse("OnMouseUp", X, Y);
		}

		public void Popup(string Name)
		{
			typeof(MenuItem).GetMethod("OnPopup", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Field<MenuItem>(Name), new object[] { EventArgs.Empty });
		}

		/// <summary>
		/// Answers the next modal box the program shows (MessageBox, InputBox): types Text into
		/// its text box, if it has one, and presses its button labelled Button.
		/// </summary>
		public static void Answer(string Button, string Text = null)
		{
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms)
					if (form.Modal && Press(form, Button, Text)) { timer.Stop(); return; }
			};
			timer.Start();
		}

		static bool Press(System.Windows.Forms.Control Parent, string Button, string Text)
		{
			foreach (System.Windows.Forms.Control c in Parent.Controls)
			{
				if (c is TextBox && Text != null) c.Text = Text;
				if ((c is Button && c.Text.Replace("&", "") == Button) || Press(c, Button, Text))
				{
					if (c is Button) ((Button)c).PerformClick();
					return true;
				}
			}
			return false;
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
