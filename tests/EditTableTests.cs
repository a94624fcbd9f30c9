/*
 * Tests of the Edit Table dialog, opened on one of two entities in a fresh document, that drive
 * its private controls by reflection and then check the entities' columns and indexes. Open builds
 * the two-entity document and shows the dialog on the first entity, Get reads a private control of
 * the form, and Press clicks one of its buttons. A press that shows a modal box is preceded by
 * Harness.Answer, because the answering timer can only fire while that box's modal loop runs.
 */
using System.Reflection;
using System.Windows.Forms;
using ERWon;
using Xunit;

namespace ERWon.Tests
{
	/// <summary>
	/// The Edit Table dialog as a double-click on an entity opens it, driven through its own
	/// controls.
	/// </summary>
	public class EditTableTests
	{
		/// <summary>
		/// Reads a non-public instance field of the dialog by name; a misspelt name gives a null
		/// FieldInfo, so GetValue throws before any cast.
		/// </summary>
		static T Get<T>(frmEditEntity Form, string Name)
		{
			return (T)typeof(frmEditEntity).GetField(Name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
		}

		static void Press(frmEditEntity Form, string Button)
		{
			Get<Button>(Form, Button).PerformClick();
		}

		static string[] Names(Column[] Columns)
		{
			return System.Array.ConvertAll(Columns, c => c.ColumnName);
		}

		/// <summary>
		/// The first entity keeps its default table name, which is why a later step selects
		/// "TableName" to return to it; the second is renamed Orders so the table combo can tell
		/// the two apart.
		/// </summary>
		static frmEditEntity Open(Harness h, out Entity First, out Entity Second)
		{
			Document doc = h.NewDocument();
			First = new Entity();
			h.Main.DocControl_CreateBox(doc, First, 10, 10);
			Second = new Entity();
			Second.TableName = "Orders";
			h.Main.DocControl_CreateBox(doc, Second, 200, 10);
			frmEditEntity form = new frmEditEntity(First, h.Main, doc);
			form.Show();
			return form;
		}

		[Fact]
		public void ADoubleClickOnAZoomedEntityOpensEditTableForIt()
		{
			using (Harness h = new Harness())
			{
				Document doc = h.NewDocument();
				h.Tool(1);
				h.Click(40, 40);
				h.Tool(5);
				h.Click(0, 0);
				ERWon.Control canvas = h.Canvas();
				// The entity's middle, (80, 85), is drawn at twice that on the canvas.
				Cursor.Position = canvas.PointToScreen(new System.Drawing.Point(160, 170));
				Application.DoEvents();
				// The double-click shows a modal box, and OK is queued before it so that the
				// reflective Invoke can return.
				Harness.Answer("OK");
				typeof(ERWon.Control).GetMethod("Control_DoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(canvas, new object[] { canvas, System.EventArgs.Empty });
				// The picked box is the entity under the cursor, so the hit test has mapped the
				// doubled screen point back to model coordinates.
				Assert.Same(doc.Boxes[0], typeof(ERWon.Control).GetField("m_PickedBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(canvas));
			}
		}

		[Fact]
		public void ColumnsAreAddedRenamedMovedTypedAndDeletedOnTheChosenEntity()
		{
			using (Harness h = new Harness())
			{
				Entity first, orders;
				frmEditEntity form = Open(h, out first, out orders);
				ListBox columns = Get<ListBox>(form, "lb_columns");
				Get<ComboBox>(form, "cbo_tables").SelectedItem = "Orders";
				// The second prompt is answered with empty text, and the next assert shows that an
				// empty name adds no column.
				Harness.Answer("OK", "Price");
				Press(form, "btn_columns_new");
				Harness.Answer("OK", "");
				Press(form, "btn_columns_new");
				Assert.Equal(new[] { "ID_Table", "Description", "Height", "Price" }, Names(orders.m_Cols.m_Columns));
				// The first entity still has its three default columns, so new columns go only to
				// the entity chosen in cbo_tables.
				Assert.Equal(3, first.m_Cols.m_Columns.Length);

				columns.SelectedItem = "Price";
				Harness.Answer("OK", "Cost");
				Press(form, "btn_columns_rename");
				columns.SelectedItem = "Cost";
				// After the rename the order is ID_Table, Description, Height, Cost; up gives
				// ID_Table, Description, Cost, Height; Description down then gives the asserted
				// ID_Table, Cost, Description, Height.
				Press(form, "btn_columns_up");
				// Type and NOT NULL go to Cost, which is still selected, so they are checked at
				// index 1.
				Get<ComboBox>(form, "cbo_columns_datatype").SelectedItem = "Currency";
				Get<CheckBox>(form, "cb_columns_notnull").Checked = true;
				columns.SelectedItem = "Description";
				Press(form, "btn_columns_down");
				Assert.Equal(new[] { "ID_Table", "Cost", "Description", "Height" }, Names(orders.m_Cols.m_Columns));
				Assert.Equal("Currency", orders.m_Cols.m_Columns[1].typeName);
				Assert.True(orders.m_Cols.m_Columns[1].NOTNULL);

				columns.SelectedItem = "ID_Table";
				Press(form, "btn_columns_delete");
				Assert.Equal(new[] { "Cost", "Description", "Height" }, Names(orders.m_Cols.m_Columns));
				// Deleting ID_Table also takes it out of the primary key, which is left with no
				// columns.
				Assert.Empty(orders.m_PK.m_Columns);
				Press(form, "btn_ok");
				Assert.False(form.Visible);
			}
		}

		[Fact]
		public void AColumnAddedOnColumnsCanBeAddedAtOnceToTheIndexShown()
		{
			using (Harness h = new Harness())
			{
				Entity first, orders;
				frmEditEntity form = Open(h, out first, out orders);
				Harness.Answer("OK", "Price");
				Press(form, "btn_columns_new");
				// Tab 1 is the index page, which opens on the primary key, so Price is appended
				// after ID_Table.
				Get<TabControl>(form, "tabControl1").SelectedIndex = 1;
				Get<ListBox>(form, "lb_index_availablecols").SelectedItem = "Price";
				Press(form, "btn_index_add");
				Assert.Equal(new[] { "ID_Table", "Price" }, Names(first.m_PK.m_Columns));
				form.Close();
			}
		}

		[Fact]
		public void IndexMembersKeepTheirDescFlagsAndTheUniqueBoxFollowsTheKind()
		{
			using (Harness h = new Harness())
			{
				Entity first, orders;
				frmEditEntity form = Open(h, out first, out orders);
				Get<TabControl>(form, "tabControl1").SelectedIndex = 1;
				ComboBox indexes = Get<ComboBox>(form, "cbo_Indexes");
				CheckBox unique = Get<CheckBox>(form, "cb_index_unique");
				// On the primary key the unique box is checked and locked; on AK_1 it stays
				// checked but can be changed.
				Assert.True(unique.Checked && !unique.Enabled);
				indexes.SelectedItem = "AK_1";
				Assert.True(unique.Checked && unique.Enabled);

				Get<ComboBox>(form, "cbo_tables").SelectedItem = "Orders";
				Index ak = orders.m_Indexes[1];
				Assert.Same(ak, Get<Index>(form, "index"));
				ListBox members = Get<ListBox>(form, "lb_index_membercols");
				Get<ListBox>(form, "lb_index_availablecols").SelectedItem = "Height";
				Press(form, "btn_index_add");
				Get<ListBox>(form, "lb_index_availablecols").SelectedItem = "ID_Table";
				Press(form, "btn_index_add");
				members.SelectedItem = "Height";
				Get<CheckBox>(form, "cb_index_column_desc").Checked = true;
				members.SelectedItem = "ID_Table";
				Press(form, "btn_index_up");
				// Height and ID_Table are appended after Description, and ID_Table is then moved
				// up one place; ak.asc keeps true at Height's position, so the flag has moved with
				// its column.
				Assert.Equal(new[] { "Description", "ID_Table", "Height" }, Names(ak.m_Columns));
				Assert.Equal(new[] { false, true, false }, ak.asc);

				members.SelectedItem = "Description";
				Press(form, "btn_index_down");
				members.SelectedItem = "ID_Table";
				Press(form, "btn_index_remove");
				Assert.Equal(new[] { "Description", "Height" }, Names(ak.m_Columns));
				Assert.Equal(new[] { false, false }, ak.asc);

				// Each rename, delete and new press below shows a modal box, so an answer is
				// queued before every one.
				Harness.Answer("OK", "AK_Orders");
				Press(form, "btn_index_rename");
				Assert.Equal("AK_Orders", ak.Name);
				Assert.Equal("AK_Orders", indexes.Text);
				Harness.Answer("OK");
				Press(form, "btn_index_delete");
				indexes.SelectedItem = "PK_1";
				Harness.Answer("OK");
				Press(form, "btn_index_delete");
				Harness.Answer("OK");
				Press(form, "btn_index_new");
				Assert.Equal(2, orders.m_Indexes.Length);

				// Back on the first entity, the combo lists its own indexes, not Orders' renamed one.
				Get<ComboBox>(form, "cbo_tables").SelectedItem = "TableName";
				Assert.Equal(new object[] { "PK_1", "AK_1" }, new System.Collections.ArrayList(indexes.Items).ToArray());
				// The dialog's current index also returns to the first entity's primary key.
				Assert.Same(first.m_PK, Get<Index>(form, "index"));
				form.Close();
			}
		}
	}
}
