using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ERWon;
using Xunit;

namespace ERWon.Tests
{
	public class EditingTests
	{
		[Fact]
		public void ClickOnALineSelectsItAndDeleteRemovesIt()
		{
			using (Harness h = new Harness())
			{
				Document doc = h.NewDocument();
				h.Tool(2);
				h.Click(100, 100);
				Line line = Assert.IsType<Line>(Assert.Single(doc.Lines));
				h.Click(300, 20);
				Assert.True(doc.Selected);
				Assert.False(line.Selected);

				h.Click(100, 100);
				Assert.Same(line, Assert.Single(h.Main.m_SelectionSet.m_Elements));
				Assert.False(doc.Selected);
				h.Menu("Delete");
				Assert.Empty(doc.Lines);
			}
		}

		[Fact]
		public void CommentToolPlacesACommentWhoseGridTextShowsOnTheCanvas()
		{
			using (Harness h = new Harness())
			{
				Document doc = h.NewDocument();
				h.Tool(4);
				h.Click(50, 60);
				CommentBox comment = Assert.IsType<CommentBox>(Assert.Single(doc.Boxes));
				Assert.Equal(new Point(50, 60), new Point(comment.X0, comment.Y0));
				Assert.True(comment.Selected);
				Assert.Equal(botao_toolbar.SelectionTool, h.Main.BotaoSelecionado());

				PropertyDescriptor text = TypeDescriptor.GetProperties(comment)["Text"];
				Assert.True(text.IsBrowsable);
				text.SetValue(comment, "Orders are kept for five years");
				using (Bitmap bmp = new Bitmap(600, 200))
				using (Graphics g = Graphics.FromImage(bmp))
				{
					g.Clear(Color.White);
					comment.Draw(g);
					SizeF size = g.MeasureString(comment.Text, new Font("Arial", 10));
					Assert.True(comment.Width >= size.Width);
					bool inked = false;
					for (int x = comment.Left + 2; x < comment.Right - 2; x++)
						inked |= bmp.GetPixel(x, (comment.Top + comment.Bottom) / 2).R < 128;
					Assert.True(inked);
				}
			}
		}

		[Fact]
		public void GridChangeOfTableNameIsUndoneAndRedone()
		{
			using (Harness h = new Harness())
			{
				Document doc = h.NewDocument();
				h.Tool(1);
				h.Click(40, 40);
				Entity entity = (Entity)doc.Boxes[0];
				PropertyGrid grid = h.Field<PropertyGrid>("m_Properties");
				GridItem item = grid.SelectedGridItem;
				while (item.Parent != null) item = item.Parent;
				item = Find(item, "TableName");
				item.Select();

				// What the grid does when the user types a new name and presses Enter.
				item.PropertyDescriptor.SetValue(entity, "Orders");
				typeof(PropertyGrid).GetMethod("OnPropertyValueChanged", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(grid, new object[] { new PropertyValueChangedEventArgs(item, "Orders") });

				h.Popup("Edit");
				Assert.Equal("Undo Change TableName", h.Field<MenuItem>("Undo").Text);
				h.Menu("Undo");
				Assert.Equal("TableName", entity.TableName);
				h.Menu("Redo");
				Assert.Equal("Orders", entity.TableName);
			}
		}

		static GridItem Find(GridItem Item, string Label)
		{
			if (Item.Label == Label) return Item;
			foreach (GridItem child in Item.GridItems)
			{
				GridItem found = Find(child, Label);
				if (found != null) return found;
			}
			return null;
		}

		[Fact]
		public void CopyAndPasteAddTwoEntitiesAndTheLineBetweenThem()
		{
			using (Harness h = new Harness())
			{
				Document doc = h.NewDocument();
				h.Tool(1);
				h.Click(20, 20);
				h.Tool(1);
				h.Click(300, 20);
				h.Tool(2);
				h.Click(150, 60);
				Line line = (Line)doc.Lines[0];
				line.SetSource((Box)doc.Boxes[0], 4);
				line.SetDestination((Box)doc.Boxes[1], 8);

				h.Menu("SelectAll");
				h.Menu("Copy");
				h.Popup("Edit");
				Assert.True(h.Field<MenuItem>("Paste").Enabled);
				h.Menu("Paste");

				Assert.Equal(4, doc.Boxes.Count);
				Line copy = (Line)doc.Lines[1];
				Assert.Same(doc.Boxes[2], copy.Source);
				Assert.Same(doc.Boxes[3], copy.Destination);
				Assert.Equal(line.SourcePoint, copy.SourcePoint);
			}
		}
	}
}
