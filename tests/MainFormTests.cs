using System.Collections;
using System.IO;
using System.Windows.Forms;
using ERWon;
using Xunit;

namespace ERWon.Tests
{
	public class MainFormTests
	{
		[Fact]
		public void StartsAndFileNewOpensADiagramWindow()
		{
			using (Harness h = new Harness())
			{
				Assert.Equal("ERWon", h.Main.Text);
				Document doc = h.NewDocument();
				Assert.NotNull(doc);
				Assert.Single(h.Main.MdiChildren);
				Assert.Equal("(new model)", h.Main.MdiChildren[0].Text);
				Assert.Equal("ERWon - (new model)", h.Main.Text);
			}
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
				line.SetDestination((Box)doc.Boxes[1], 0);
				doc.strPath = path;
				h.Menu("Save");
				Assert.False(doc.Changed);

				h.Call("OpenFromStream", File.OpenRead(path), path);
				Document loaded = h.Main.GetActiveDocument();
				Assert.NotSame(doc, loaded);
				Assert.Equal(2, h.Main.MdiChildren.Length);

				Entity e = Assert.IsType<Entity>(loaded.Boxes[0]);
				Assert.IsType<CommentBox>(loaded.Boxes[1]);
				Assert.Equal(new[] { 10, 20, 90, 110 }, new[] { e.X0, e.Y0, e.X1, e.Y1 });
				Assert.Equal(3, e.m_Cols.m_Columns.Length);
				Assert.Equal("Description", e.m_Cols.m_Columns[1].ColumnName);
				Assert.IsType<PKIndex>(e.m_PK);
				Assert.Same(e.m_PK, e.m_Indexes[0]);
				Assert.IsType<UniqueIndex>(e.m_Indexes[1]);
				Assert.Equal("ID_Table", e.m_PK.m_Columns[0].ColumnName);

				Line l = Assert.IsType<Line>(Assert.Single(loaded.Lines));
				Assert.Same(e, l.Source);
				Assert.Same(loaded.Boxes[1], l.Destination);
				Assert.Equal(e.GetSpecialPoint(4), l.SourcePoint);
				Assert.Same(loaded, e.Document);
			}
			File.Delete(path);
		}
	}
}
