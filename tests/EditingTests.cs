/*
 * Tests of diagram editing through the main window: the line, comment and zoom tools, picking,
 * dragging, resizing, arrow keys, property-grid edits, undo and redo with their menu captions, and
 * the clipboard commands. Each test starts its own Harness and document, and its canvas mouse and
 * key events are raised by reflection on the canvas's protected handlers. The tests then check
 * model coordinates, the selection set, the property grid and the menu items. Entities have a
 * default size of 80 by 90, and the traced numbers below rest on it.
 */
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
		/// <summary>
		/// The entity tool appends the new box to the end of Doc.Boxes and then switches back to
		/// the selection tool, so each call presses tool 1 again.
		/// </summary>
		static Entity AddEntity(Harness h, Document Doc, int X, int Y)
		{
			h.Tool(1);
			h.Click(X, Y);
			return (Entity)Doc.Boxes[Doc.Boxes.Count - 1];
		}

		[Fact]
		public void LineToolPlacesALineAClickSelectsItAndDeleteRemovesIt()
		{
			using (Harness h = new Harness())
			{
				Document doc = h.NewDocument();
				h.Tool(2);
				h.Click(100, 100);
				Line line = Assert.IsType<Line>(Assert.Single(doc.Lines));
				Assert.Equal(new Point(100, 100), line.SourcePoint);
				Assert.True(line.Selected);
				// In line with the segment from (100,100) to (160,140), but beyond its end.
				h.Click(190, 160);
				// A click that hits no element selects the document, and the property grid then
				// shows it.
				Assert.True(doc.Selected);
				Assert.False(line.Selected);
				Assert.Same(doc, h.Field<PropertyGrid>("m_Properties").SelectedObject);

				// A click on the line's start point picks the line alone.
				h.Click(100, 100);
				Assert.Same(line, Assert.Single(h.Main.m_SelectionSet.m_Elements));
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
				// After placing the comment, the toolbar falls back to the selection tool.
				Assert.Equal(botao_toolbar.SelectionTool, h.Main.BotaoSelecionado());

				// The text is set through TypeDescriptor, as the grid would set it, so it has to
				// be browsable.
				PropertyDescriptor text = TypeDescriptor.GetProperties(comment)["Text"];
				Assert.True(text.IsBrowsable);
				text.SetValue(comment, "Orders are kept for five years");
				// The comment is drawn on a white bitmap. Its width has to cover the measured
				// text, and at least one pixel on its middle row has to be dark (red channel below
				// 128).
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
		public void ModifierPicksToggleBoxesAndLinesInTheSelection()
		{
			using (Harness h = new Harness())
			{
				Document doc = h.NewDocument();
				Entity a = AddEntity(h, doc, 10, 10);
				Entity b = AddEntity(h, doc, 200, 10);
				h.Tool(2);
				h.Click(100, 200);
				Line line = (Line)doc.Lines[0];
				// Entity a spans (10,10) to (90,100), so (50,50) picks it alone.
				h.Click(50, 50);
				Assert.Equal(new object[] { a }, h.Main.m_SelectionSet.m_Elements.ToArray());

				// Picking with false toggles membership: b and the line are appended in order, and
				// a second pick of a and the line removes them and clears their Selected flags.
				h.Main.DocControl_BoxPicked(b, false);
				h.Main.DocControl_LinePicked(line, false);
				Assert.Equal(new object[] { a, b, line }, h.Main.m_SelectionSet.m_Elements.ToArray());
				h.Main.DocControl_BoxPicked(a, false);
				h.Main.DocControl_LinePicked(line, false);
				Assert.Equal(new object[] { b }, h.Main.m_SelectionSet.m_Elements.ToArray());
				Assert.False(a.Selected || line.Selected);
			}
		}

		[Fact]
		public void DragMovesTheSelectedBoxesAndIsUndoneAndRedone()
		{
			using (Harness h = new Harness())
			{
				Document doc = h.NewDocument();
				Entity a = AddEntity(h, doc, 20, 20);
				Entity b = AddEntity(h, doc, 200, 20);
				// The press at (50,60) lands inside a, which spans (20,20) to (100,110), so only a
				// is dragged. The release is (40,50) past the press, so a moves to (60,70).
				h.Mouse("OnMouseDown", 50, 60);
				h.Mouse("OnMouseMove", 70, 80);
				h.Mouse("OnMouseUp", 90, 110);
				Assert.Equal(new[] { 60, 70, 200, 20 }, new[] { a.X0, a.Y0, b.X0, b.Y0 });
				h.Menu("Undo");
				Assert.Equal(new[] { 20, 20, 200, 20 }, new[] { a.X0, a.Y0, b.X0, b.Y0 });
				h.Menu("Redo");
				Assert.Equal(new[] { 60, 70, 200, 20 }, new[] { a.X0, a.Y0, b.X0, b.Y0 });
			}
		}

		[Fact]
		public void ResizeFollowsTheHandleStopsAtTheMinimumAndIsUndone()
		{
			using (Harness h = new Harness())
			{
				Document doc = h.NewDocument();
				Entity e = AddEntity(h, doc, 20, 20);
				// The first drag moves the bottom-right handle from (100,110) to (130,140), and
				// the second moves the top-left handle from (20,20) to (30,25), which leaves width
				// 100 and height 115.
				h.Mouse("OnMouseDown", 100, 110);
				h.Mouse("OnMouseMove", 130, 140);
				h.Mouse("OnMouseUp", 130, 140);
				h.Mouse("OnMouseDown", 20, 20);
				h.Mouse("OnMouseMove", 30, 25);
				h.Mouse("OnMouseUp", 30, 25);
				Assert.Equal(new[] { 30, 25, 130, 140 }, new[] { e.X0, e.Y0, e.X1, e.Y1 });

				h.Mouse("OnMouseDown", 130, 140);
				h.Mouse("OnMouseMove", 100, 110);
				h.Mouse("OnMouseMove", 60, 70);
				// At (60,70) the width would be 30, but it stops at 40; the height is 70 minus 25,
				// which is 45.
				Assert.Equal(new[] { 40, 45 }, new[] { e.Width, e.Height });
				h.Mouse("OnMouseMove", 0, 0);
				h.Mouse("OnMouseUp", 0, 0);
				// At (0,0) both sides stop at 40, so the box ends at (70,65).
				Assert.Equal(new[] { 30, 25, 70, 65 }, new[] { e.X0, e.Y0, e.X1, e.Y1 });

				h.Menu("Undo");
				// Undo restores the size from before the third drag, and Redo gives the 40 by 40
				// minimum back.
				Assert.Equal(new[] { 100, 115 }, new[] { e.Width, e.Height });
				h.Menu("Redo");
				Assert.Equal(new[] { 40, 40 }, new[] { e.Width, e.Height });
			}
		}

		[Fact]
		public void ArrowKeysMoveTheSelectedBoxesByThree()
		{
			using (Harness h = new Harness())
			{
				Document doc = h.NewDocument();
				Entity a = AddEntity(h, doc, 20, 20);
				Entity b = AddEntity(h, doc, 200, 20);
				MethodInfo key = typeof(System.Windows.Forms.Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
				key.Invoke(h.Canvas(), new object[] { new KeyEventArgs(Keys.Right) });
				key.Invoke(h.Canvas(), new object[] { new KeyEventArgs(Keys.Up) });
				// Only b is selected, as the last entity placed, so it moves 3 right and 3 up to
				// (203,17) and keeps its 80 by 90 size; a stays put.
				Assert.Equal(new[] { 20, 20, 203, 17, 283, 107 }, new[] { a.X0, a.Y0, b.X0, b.Y0, b.X1, b.Y1 });
			}
		}

		[Fact]
		public void AClickGivesTheCanvasTheFocusBackForTheArrowKeys()
		{
			using (Harness h = new Harness())
			{
				Document doc = h.NewDocument();
				AddEntity(h, doc, 20, 20);
				h.Field<PropertyGrid>("m_Properties").Focus();
				h.Click(40, 40);
				Assert.True(h.Canvas().Focused);
			}
		}

		[Fact]
		public void ZoomToolsDoubleHalveAndResetTheScrollArea()
		{
			using (Harness h = new Harness())
			{
				Document doc = h.NewDocument();
				AddEntity(h, doc, 300, 200);
				ERWon.Control canvas = h.Canvas();
				h.Tool(5);
				h.Click(10, 10);
				// The entity ends at (380,290). One zoom doubling gives 760 by 580, a second gives
				// 1520 by 1160, zoom out halves that, and reset goes back to 380 by 290.
				Assert.Equal(new Size(760, 580), canvas.AutoScrollMinSize);
				h.Tool(5);
				h.Click(10, 10);
				canvas.Refresh();
				Assert.Equal(new Size(1520, 1160), canvas.AutoScrollMinSize);
				h.Tool(6);
				h.Click(10, 10);
				canvas.Refresh();
				Assert.Equal(new Size(760, 580), canvas.AutoScrollMinSize);
				h.Tool(7);
				h.Click(10, 10);
				canvas.Refresh();
				Assert.Equal(new Size(380, 290), canvas.AutoScrollMinSize);
			}
		}

		[Fact]
		public void GridChangeOfTableNameIsUndoneAndRedone()
		{
			using (Harness h = new Harness())
			{
				Document doc = h.NewDocument();
				Entity entity = AddEntity(h, doc, 40, 40);
				PropertyGrid grid = h.Field<PropertyGrid>("m_Properties");
				GridItem item = grid.SelectedGridItem;
				while (item.Parent != null) item = item.Parent;
				item = Find(item, "TableName");

				// What the grid does when the user types a new name and presses Enter.
				item.PropertyDescriptor.SetValue(entity, "Orders");
				typeof(PropertyGrid).GetMethod("OnPropertyValueChanged", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(grid, new object[] { new PropertyValueChangedEventArgs(item, "Orders") });

				h.Popup("Edit");
				// Popup refreshes the Edit menu, and the undo caption names the property that was
				// changed.
				Assert.Equal("Undo Change TableName", h.Field<MenuItem>("Undo").Text);
				h.Menu("Undo");
				// "TableName" is the default table name of a new entity.
				Assert.Equal("TableName", entity.TableName);
				h.Menu("Redo");
				Assert.Equal("Orders", entity.TableName);
			}
		}

		/// <summary>
		/// Depth-first search by label; it returns null when no item in the subtree matches.
		/// </summary>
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
		public void UndoAndRedoAreNamedInOrderAndANewCommandClearsRedo()
		{
			using (Harness h = new Harness())
			{
				Document doc = h.NewDocument();
				MenuItem undo = h.Field<MenuItem>("Undo"), redo = h.Field<MenuItem>("Redo");
				h.Popup("Edit");
				Assert.False(undo.Enabled || redo.Enabled);

				AddEntity(h, doc, 10, 10);
				h.Tool(2);
				h.Click(200, 200);
				h.Menu("Undo");
				h.Popup("Edit");
				// One undo of the line leaves Add Box next to undo and Add Line next to redo, and
				// the line is gone.
				Assert.Equal("Undo Add Box", undo.Text);
				Assert.Equal("Redo Add Line", redo.Text);
				Assert.Empty(doc.Lines);

				AddEntity(h, doc, 100, 10);
				h.Popup("Edit");
				// A new command clears the redo step, and its caption goes back to plain "Redo".
				Assert.False(redo.Enabled);
				Assert.Equal("Redo", redo.Text);
			}
		}

		[Fact]
		public void CopyAndPasteAddTheBoxesAndTheLinesRelinkedToTheCopiesOnly()
		{
			using (Harness h = new Harness())
			{
				// Pasting an empty clipboard, and then an empty ArrayList, with no window open,
				// must do nothing and must not throw.
				Clipboard.Clear();
				h.Menu("Paste");
				Clipboard.SetDataObject(new DataObject(new ArrayList()));
				h.Menu("Paste");
				Document doc = h.NewDocument();
				Entity a = AddEntity(h, doc, 20, 20);
				Entity b = AddEntity(h, doc, 300, 20);
				h.Tool(2);
				h.Click(150, 60);
				Line line = (Line)doc.Lines[0];
				// The line is tied to a at special point 4 and to b at special point 8 before the
				// copy.
				line.SetSource(a, 4);
				line.SetDestination(b, 8);
				a.m_Cols.m_Columns[0].ColumnName = "ID_A";

				h.Menu("SelectAll");
				Assert.True(a.Selected && b.Selected && line.Selected);
				h.Menu("Copy");
				h.Popup("Edit");
				Assert.True(h.Field<MenuItem>("Paste").Enabled);
				h.Menu("Paste");
				Assert.Equal(4, doc.Boxes.Count);
				Line copy = (Line)doc.Lines[1];
				// The pasted line links the two pasted boxes and keeps its source point.
				Assert.Same(doc.Boxes[2], copy.Source);
				Assert.Same(doc.Boxes[3], copy.Destination);
				Assert.Equal(line.SourcePoint, copy.SourcePoint);
				Entity copyA = (Entity)doc.Boxes[2];
				// The pasted entity keeps its inner links: its key holds its own first column
				// object, the key is index 0, and the rename was copied.
				Assert.Same(copyA.m_Cols.m_Columns[0], copyA.m_PK.m_Columns[0]);
				Assert.Same(copyA.m_PK, copyA.m_Indexes[0]);
				Assert.Equal("ID_A", copyA.m_PK.m_Columns[0].ColumnName);

				// The new selection is a and the line, without b, so the pasted line gets the new
				// copy of a as its source and has no destination.
				h.Main.DocControl_BoxPicked(a, true);
				h.Main.DocControl_LinePicked(line, false);
				h.Menu("Copy");
				h.Menu("Paste");
				copy = (Line)doc.Lines[2];
				Assert.Same(doc.Boxes[4], copy.Source);
				Assert.Null(copy.Destination);
				h.Menu("Undo");
				// Undo removes the one box and the one line of the last paste.
				Assert.Equal(new[] { 4, 2 }, new[] { doc.Boxes.Count, doc.Lines.Count });
			}
		}

		[Fact]
		public void CutTakesTheSelectionToTheClipboardAndUndoBringsItBack()
		{
			using (Harness h = new Harness())
			{
				Document doc = h.NewDocument();
				Entity e = AddEntity(h, doc, 20, 20);
				h.Menu("Cut");
				Assert.Empty(doc.Boxes);
				// Cut puts an ArrayList on the clipboard, the format that Paste reads back.
				Assert.True(Clipboard.GetDataObject().GetDataPresent(typeof(ArrayList)));
				h.Menu("Undo");
				Assert.Same(e, Assert.Single(doc.Boxes));
			}
		}

		[Fact]
		public void DeleteIsUndoneWithTheSelectionAndRedoneAgain()
		{
			using (Harness h = new Harness())
			{
				Document doc = h.NewDocument();
				Entity e = AddEntity(h, doc, 20, 20);
				h.Menu("Delete");
				Assert.Empty(doc.Boxes);
				// Delete clears the Selected flag, and Undo restores the box and reselects it.
				Assert.False(e.Selected);
				h.Menu("Undo");
				Assert.Same(e, Assert.Single(doc.Boxes));
				Assert.True(e.Selected);
				h.Menu("Redo");
				Assert.Empty(doc.Boxes);
				h.Menu("Undo");
				Assert.Single(doc.Boxes);

				// Redo takes out of the grid only what it holds.
				Entity f = AddEntity(h, doc, 200, 20);
				Entity g = AddEntity(h, doc, 200, 200);
				h.Main.DocControl_BoxPicked(e, true);
				h.Menu("Delete");
				h.Menu("Undo");
				h.Main.DocControl_BoxPicked(f, true);
				h.Main.DocControl_BoxPicked(g, false);
				h.Menu("Redo");
				// e is deleted again, but the grid keeps f and g, which were selected after the
				// undo.
				Assert.Equal(new object[] { f, g }, h.Field<PropertyGrid>("m_Properties").SelectedObjects);
			}
		}

		[Fact]
		public void WithNoWindowOpenCutAndDeleteLeaveNothingToUndo()
		{
			using (Harness h = new Harness())
			{
				// With no diagram window, Delete and Cut record no undo step.
				h.Menu("Delete");
				h.Menu("Cut");
				h.Popup("Edit");
				Assert.False(h.Field<MenuItem>("Undo").Enabled);
			}
		}
	}
}
