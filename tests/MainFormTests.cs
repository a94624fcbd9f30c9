/*
 * Tests of the main window's document handling: the caption after File New and after window
 * switches, placing an entity, the save prompt on close, saving and reopening a diagram, turning
 * away files that are no diagram, and the Window and Exit menu items. NoDiagramPart is a
 * serializable DocElement whose deserializing constructor sets the static Made flag, so a test can
 * see whether loading ever built one. Temporary files are deleted after each test.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using ERWon;
using Xunit;

namespace ERWon.Tests
{
	/// <summary>
	/// A serializable element that belongs to no diagram; a test sets one as an entity's Parent
	/// before saving.
	/// </summary>
	[System.Serializable]
	public class NoDiagramPart : DocElement
	{
		public static bool Made;
		public NoDiagramPart() { }
		/// <summary>
		/// Made turns true only if a load runs this deserializing constructor.
		/// </summary>
		protected NoDiagramPart(SerializationInfo Info, StreamingContext Context) : base(Info, Context) { Made = true; }
	}

	public class MainFormTests
	{
		[Fact]
		public void StartsAndFileNewOpensADiagramWindowTheCaptionFollows()
		{
			using (Harness h = new Harness())
			{
				Assert.Equal("ERWon", h.Main.Text);
				// Eight buttons, matching the tool indexes 0 to 7 that the tests press.
				Assert.Equal(8, h.Field<ToolBar>("toolBar1").Buttons.Count);
				Document first = h.NewDocument();
				Assert.Single(h.Main.MdiChildren);
				Assert.Equal("(new model)", h.Main.MdiChildren[0].Text);
				Assert.Equal("ERWon - (new model)", h.Main.Text);

				Document second = h.NewDocument();
				// The caption follows the strPath of the active document, and activating the first
				// window brings its own name back.
				second.strPath = "/tmp/second.erd";
				Assert.Equal("ERWon - /tmp/second.erd", h.Main.Text);
				h.Main.MdiChildren[0].Activate();
				Application.DoEvents();
				Assert.Same(first, h.Main.GetActiveDocument());
				Assert.Equal("ERWon - (new model)", h.Main.Text);
			}
		}

		[Fact]
		public void EntityToolPlacesAnEntityAtTheClick()
		{
			using (Harness h = new Harness())
			{
				Document doc = h.NewDocument();
				h.Tool(1);
				h.Click(40, 50);
				Entity e = Assert.IsType<Entity>(Assert.Single(doc.Boxes));
				Assert.Equal(new[] { 40, 50 }, new[] { e.X0, e.Y0 });
				Assert.Equal(new[] { "ID_Table", "Description", "Height" }, System.Array.ConvertAll(e.m_Cols.m_Columns, c => c.ColumnName));
				// The entity's primary key holds the first column object itself, not a copy.
				Assert.Same(e.m_Cols.m_Columns[0], e.m_PK.m_Columns[0]);
				Assert.True(e.Selected);
				Assert.Same(e, h.Field<PropertyGrid>("m_Properties").SelectedObject);
				// The asterisk marks unsaved changes in the window caption.
				Assert.Equal("(new model)*", h.Main.ActiveMdiChild.Text);
				Assert.Equal(botao_toolbar.SelectionTool, h.Main.BotaoSelecionado());
			}
		}

		[Fact]
		public void ClosingAChangedWindowAsksAndYesSaves()
		{
			string path = Path.GetTempFileName();
			// Only the name is kept, so the file existing afterwards proves that Yes saved it.
			File.Delete(path);
			using (Harness h = new Harness())
			{
				Document doc = h.NewDocument();
				doc.strPath = path;
				h.Tool(1);
				h.Click(30, 30);
				// Cancel on the save prompt keeps the window open and the changes unsaved.
				Harness.Answer("Cancel");
				h.Main.ActiveMdiChild.Close();
				Application.DoEvents();
				Assert.Single(h.Main.MdiChildren);
				Assert.True(doc.Changed);
				Harness.Answer("Yes");
				h.Main.ActiveMdiChild.Close();
				Application.DoEvents();
				Assert.True(File.Exists(path));
				Assert.Empty(h.Main.MdiChildren);
				Assert.Equal("ERWon", h.Main.Text);
			}
			File.Delete(path);
		}

		[Fact]
		public void SavedDiagramOpensAgainWithItsEntityCommentAndLine()
		{
			string path = Path.GetTempFileName();
			using (Harness h = new Harness())
			{
				Document doc = h.NewDocument();
				Entity entity = new Entity();
				h.Main.DocControl_CreateBox(doc, entity, 10, 20);
				h.Main.DocControl_CreateBox(doc, new CommentBox(), 200, 20);
				Line line = new Line();
				line.Document = doc;
				h.Main.DocControl_CreateLine(doc, line, 100, 50);
				line.SetSource(entity, 4);
				// The line is tied to the entity at special point 4 and to the comment at special
				// point 0.
				line.SetDestination((Box)doc.Boxes[1], 0);
				doc.Title = "Sales";
				doc.Background = System.Drawing.Color.Yellow;
				// This flag is checked after reloading to confirm that index flags are saved.
				entity.m_Indexes[1].asc[0] = true;
				doc.strPath = path;
				h.Menu("Save");
				Assert.False(doc.Changed);
				Assert.Equal(path, h.Main.ActiveMdiChild.Text);

				// Opening the saved file makes a second window holding a new document, not the one
				// already shown.
				h.Call("OpenFromStream", File.OpenRead(path), path);
				Document loaded = h.Main.GetActiveDocument();
				Assert.NotSame(doc, loaded);
				Assert.Equal(2, h.Main.MdiChildren.Length);
				Assert.Equal("Sales", loaded.Title);
				Assert.Equal(System.Drawing.Color.Yellow, loaded.Background);

				Entity e = Assert.IsType<Entity>(loaded.Boxes[0]);
				Assert.IsType<CommentBox>(loaded.Boxes[1]);
				// The entity keeps its default 80 by 90 size across the save.
				Assert.Equal(new[] { 10, 20, 90, 110 }, new[] { e.X0, e.Y0, e.X1, e.Y1 });
				Assert.Equal("Description", e.m_Cols.m_Columns[1].ColumnName);
				Assert.IsType<PKIndex>(e.m_PK);
				Assert.Same(e.m_PK, e.m_Indexes[0]);
				Assert.Same(e.m_Cols.m_Columns[0], e.m_PK.m_Columns[0]);
				UniqueIndex ak = Assert.IsType<UniqueIndex>(e.m_Indexes[1]);
				Assert.Equal(new[] { true }, ak.asc);

				Line l = Assert.IsType<Line>(Assert.Single(loaded.Lines));
				Assert.Same(e, l.Source);
				Assert.Same(loaded.Boxes[1], l.Destination);
				Assert.Equal(e.GetSpecialPoint(4), l.SourcePoint);
				Assert.Same(loaded, e.Document);
			}
			File.Delete(path);
		}

		[Fact]
		public void AnOpenFileIsFoundAgainAndAFileThatIsNoDiagramOpensNothing()
		{
			string path = Path.GetTempFileName();
			using (Harness h = new Harness())
			{
				Document doc = h.NewDocument();
				doc.strPath = path;
				h.Menu("Save");
				// AlreadyOpen finds the window whose document was saved to this path.
				Assert.Same(h.Main.ActiveMdiChild, h.Call("AlreadyOpen", path));

				File.WriteAllText(path, "CREATE TABLE Orders (ID int)");
				// Plain text is not a diagram, so no window is added.
				h.Call("OpenFromStream", File.OpenRead(path), path);
				Assert.Single(h.Main.MdiChildren);

				// A diagram that names a type of no diagram opens nothing, and that type is never made.
				Entity e = new Entity();
				h.Main.DocControl_CreateBox(doc, e, 10, 10);
				e.Parent = new NoDiagramPart();
				h.Menu("Save");
				h.Call("OpenFromStream", File.OpenRead(path), path);
				Assert.Single(h.Main.MdiChildren);
				Assert.False(NoDiagramPart.Made);
			}
			File.Delete(path);
		}

		[Fact]
		public void WindowMenuListsTheWindowsAndExitCloses()
		{
			// No using block is used here, because Exit closes the main window before Dispose
			// runs.
			Harness h = new Harness();
			h.NewDocument();
			h.NewDocument();
			h.Popup("Window");
			Assert.Equal(2, h.Field<MenuItem>("Window").MenuItems.Count);
			h.Menu("Exit");
			Assert.False(h.Main.Visible);
			h.Dispose();
		}
	}
}
