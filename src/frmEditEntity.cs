/*
 * Lets the user edit an Entity's columns and indexes in place, inside the shared IDocument. The
 * constructor fills the entity combo from the document's boxes, then the column list and the index
 * combo, and selects the first index. Each edit handler finds its target by matching the selected
 * list text against column or index names. It then changes the entity's arrays directly and
 * rebuilds the lists through UpdateColumns and UpdateIndex. The fields entity and index hold the
 * current selection and are replaced when the user picks another table or index. OK only closes
 * the form, since edits are already applied.
 */
using System;
using System.Windows.Forms;

namespace ERWon
{
	public class frmEditEntity : Form
	{
		private TabControl tabControl1;
		private TabPage tabColumns;
		private Label label2;
		private Label label1;
		private Label label3;
		private TabPage tabPage1;
		private Label label4;
		private Label label5;
		private ListBox lb_columns;
		private Label label6;
		private ComboBox cbo_Indexes;
		private TabPage tabPage2;
		private Label label7;
		private Label label8;
		private Label label9;
		private Label label10;
		private Label label11;
		private GroupBox groupBox1;
		private ListBox lb_index_membercols;
		private ListBox lb_index_availablecols;
		private GroupBox groupBox2;
		private Label label13;
		private Button btn_ok;
		private ImageList botoes;
		private Button btn_columns_delete;
		private Button btn_columns_rename;
		private Button btn_columns_new;
		private CheckBox cb_columns_notnull;
		private ComboBox cbo_columns_datatype;
		private Button btn_index_delete;
		private Button btn_index_rename;
		private Button btn_index_new;
		private Button btn_index_remove;
		private Button btn_index_add;
		private ComboBox cbo_relationship_parentupdate;
		private ComboBox cbo_relationship_parentdelete;
		private ListBox lb_relationship_columns;
		private ComboBox cbo_relationship_migratedindex;
		private ComboBox cbo_relationship;
		private Button btn_columns_up;
		private Button btn_columns_down;
		private Button btn_index_down;
		private Button btn_index_up;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The entity being edited; cbo_tables_SelectedIndexChanged replaces it with whichever
		/// entity the user picks.
		/// </summary>
		protected Entity entity = null;
		/// <summary>
		/// The index shown on the Indexes page; it stays null until an index is picked, and
		/// UpdateIndex does nothing while it is null.
		/// </summary>
		protected Index index = null;
		private ComboBox cbo_tables;
		private CheckBox cb_index_unique;
		private CheckBox cb_index_column_desc;

		protected IDocument m_Document = null;

		public frmEditEntity(Entity entity, MainForm mainForm, IDocument m_Document)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Replaces the icon loaded in InitializeComponent with image 9 of the main form's
			// toolbar, converted from a Bitmap.
			this.Icon = System.Drawing.Icon.FromHandle(((System.Drawing.Bitmap)mainForm.Get_Toolbar().Images[9]).GetHicon());

			this.m_Document = m_Document;
			this.entity = entity;

			// Clearing drops the sample table names the designer put in the combo.
			cbo_tables.Items.Clear();
			foreach (Box b in m_Document.Boxes) 
			{
				Entity e = b as Entity;
				if(e != null)
					cbo_tables.Items.Add(e.TableName);

				// Selecting an item fires cbo_tables_SelectedIndexChanged, which looks the entity
				// up again by TableName, so with duplicate table names the first entity of that
				// name becomes the one edited.
				if (e==this.entity)
					cbo_tables.SelectedItem = cbo_tables.Items[cbo_tables.Items.Count-1];
			}

			// At this point index is still null, so the UpdateIndex call inside UpdateColumns
			// returns at once.
			UpdateColumns();

			cbo_Indexes.Items.Clear();
			foreach (Index ind in entity.m_Indexes)
				cbo_Indexes.Items.Add(ind.Name);

			if (cbo_Indexes.Items.Count>0)
			{
				// This fires cbo_Indexes_SelectedIndexChanged, which already sets index by name;
				// the next line sets it to the first index either way.
				cbo_Indexes.SelectedItem = cbo_Indexes.Items[0];
				index = entity.m_Indexes[0];
			}

			// Now that index is set, this fills the available and member lists; with no indexes,
			// the index page keeps the designer's sample contents.
			UpdateIndex();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components owns the botoes image list created in InitializeComponent.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmEditEntity));
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabColumns = new System.Windows.Forms.TabPage();
			this.btn_columns_down = new System.Windows.Forms.Button();
			this.botoes = new System.Windows.Forms.ImageList(this.components);
			this.btn_columns_up = new System.Windows.Forms.Button();
			this.btn_columns_delete = new System.Windows.Forms.Button();
			this.btn_columns_rename = new System.Windows.Forms.Button();
			this.btn_columns_new = new System.Windows.Forms.Button();
			this.cb_columns_notnull = new System.Windows.Forms.CheckBox();
			this.cbo_columns_datatype = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.lb_columns = new System.Windows.Forms.ListBox();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.btn_index_down = new System.Windows.Forms.Button();
			this.btn_index_up = new System.Windows.Forms.Button();
			this.cb_index_column_desc = new System.Windows.Forms.CheckBox();
			this.cb_index_unique = new System.Windows.Forms.CheckBox();
			this.btn_index_delete = new System.Windows.Forms.Button();
			this.btn_index_rename = new System.Windows.Forms.Button();
			this.btn_index_new = new System.Windows.Forms.Button();
			this.btn_index_remove = new System.Windows.Forms.Button();
			this.btn_index_add = new System.Windows.Forms.Button();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.lb_index_membercols = new System.Windows.Forms.ListBox();
			this.lb_index_availablecols = new System.Windows.Forms.ListBox();
			this.label6 = new System.Windows.Forms.Label();
			this.cbo_Indexes = new System.Windows.Forms.ComboBox();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.cbo_relationship_parentupdate = new System.Windows.Forms.ComboBox();
			this.label13 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.cbo_relationship_parentdelete = new System.Windows.Forms.ComboBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.lb_relationship_columns = new System.Windows.Forms.ListBox();
			this.cbo_relationship_migratedindex = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.cbo_relationship = new System.Windows.Forms.ComboBox();
			this.btn_ok = new System.Windows.Forms.Button();
			this.cbo_tables = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.tabControl1.SuspendLayout();
			this.tabColumns.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabColumns);
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Location = new System.Drawing.Point(24, 72);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(576, 376);
			this.tabControl1.TabIndex = 5;
			// 
			// tabColumns
			// 
			this.tabColumns.Controls.Add(this.btn_columns_down);
			this.tabColumns.Controls.Add(this.btn_columns_up);
			this.tabColumns.Controls.Add(this.btn_columns_delete);
			this.tabColumns.Controls.Add(this.btn_columns_rename);
			this.tabColumns.Controls.Add(this.btn_columns_new);
			this.tabColumns.Controls.Add(this.cb_columns_notnull);
			this.tabColumns.Controls.Add(this.cbo_columns_datatype);
			this.tabColumns.Controls.Add(this.label2);
			this.tabColumns.Controls.Add(this.label1);
			this.tabColumns.Controls.Add(this.lb_columns);
			this.tabColumns.Location = new System.Drawing.Point(4, 22);
			this.tabColumns.Name = "tabColumns";
			this.tabColumns.Size = new System.Drawing.Size(568, 350);
			this.tabColumns.TabIndex = 0;
			this.tabColumns.Text = "Columns";
			// 
			// btn_columns_down
			// 
			this.btn_columns_down.ImageIndex = 4;
			this.btn_columns_down.ImageList = this.botoes;
			this.btn_columns_down.Location = new System.Drawing.Point(248, 80);
			this.btn_columns_down.Name = "btn_columns_down";
			this.btn_columns_down.Size = new System.Drawing.Size(24, 23);
			this.btn_columns_down.TabIndex = 14;
			this.btn_columns_down.Click += new System.EventHandler(this.btn_columns_down_Click);
			// 
			// botoes
			// 
			this.botoes.ImageSize = new System.Drawing.Size(26, 26);
			this.botoes.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("botoes.ImageStream")));
			this.botoes.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// btn_columns_up
			// 
			this.btn_columns_up.ImageIndex = 0;
			this.btn_columns_up.ImageList = this.botoes;
			this.btn_columns_up.Location = new System.Drawing.Point(248, 48);
			this.btn_columns_up.Name = "btn_columns_up";
			this.btn_columns_up.Size = new System.Drawing.Size(24, 23);
			this.btn_columns_up.TabIndex = 13;
			this.btn_columns_up.Click += new System.EventHandler(this.btn_columns_up_Click);
			// 
			// btn_columns_delete
			// 
			this.btn_columns_delete.Location = new System.Drawing.Point(176, 272);
			this.btn_columns_delete.Name = "btn_columns_delete";
			this.btn_columns_delete.Size = new System.Drawing.Size(56, 23);
			this.btn_columns_delete.TabIndex = 12;
			this.btn_columns_delete.Text = "Delete";
			this.btn_columns_delete.Click += new System.EventHandler(this.btn_columns_delete_Click);
			// 
			// btn_columns_rename
			// 
			this.btn_columns_rename.Location = new System.Drawing.Point(96, 272);
			this.btn_columns_rename.Name = "btn_columns_rename";
			this.btn_columns_rename.Size = new System.Drawing.Size(56, 23);
			this.btn_columns_rename.TabIndex = 11;
			this.btn_columns_rename.Text = "Rename";
			this.btn_columns_rename.Click += new System.EventHandler(this.btn_columns_rename_Click);
			// 
			// btn_columns_new
			// 
			this.btn_columns_new.Location = new System.Drawing.Point(16, 272);
			this.btn_columns_new.Name = "btn_columns_new";
			this.btn_columns_new.Size = new System.Drawing.Size(56, 23);
			this.btn_columns_new.TabIndex = 10;
			this.btn_columns_new.Text = "New";
			this.btn_columns_new.Click += new System.EventHandler(this.btn_columns_new_Click);
			// 
			// cb_columns_notnull
			// 
			this.cb_columns_notnull.Location = new System.Drawing.Point(392, 120);
			this.cb_columns_notnull.Name = "cb_columns_notnull";
			this.cb_columns_notnull.TabIndex = 9;
			this.cb_columns_notnull.Text = "NOT NULL";
			this.cb_columns_notnull.CheckedChanged += new System.EventHandler(this.cb_columns_notnull_CheckedChanged);
			// 
			// cbo_columns_datatype
			// 
			this.cbo_columns_datatype.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbo_columns_datatype.Items.AddRange(new object[] {
																	  "Autonumber",
																	  "Byte",
																	  "Currency",
																	  "Date/Time",
																	  "Decimal",
																	  "Double",
																	  "Integer",
																	  "Long Integer",
																	  "Replication ID",
																	  "Single",
																	  "String",
																	  "Yes/No"});
			this.cbo_columns_datatype.Location = new System.Drawing.Point(392, 88);
			this.cbo_columns_datatype.Name = "cbo_columns_datatype";
			this.cbo_columns_datatype.Size = new System.Drawing.Size(121, 21);
			this.cbo_columns_datatype.TabIndex = 8;
			this.cbo_columns_datatype.SelectedIndexChanged += new System.EventHandler(this.cbo_columns_datatype_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(392, 56);
			this.label2.Name = "label2";
			this.label2.TabIndex = 7;
			this.label2.Text = "Datatype";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.TabIndex = 6;
			this.label1.Text = "Columns";
			// 
			// lb_columns
			// 
			this.lb_columns.Items.AddRange(new object[] {
															"ID_EMPLOYEE",
															"NAME",
															"BIRTHDATE",
															"SSN",
															"ID_DEPT"});
			this.lb_columns.Location = new System.Drawing.Point(16, 48);
			this.lb_columns.Name = "lb_columns";
			this.lb_columns.Size = new System.Drawing.Size(216, 212);
			this.lb_columns.TabIndex = 5;
			this.lb_columns.SelectedIndexChanged += new System.EventHandler(this.lb_columns_SelectedIndexChanged);
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.btn_index_down);
			this.tabPage1.Controls.Add(this.btn_index_up);
			this.tabPage1.Controls.Add(this.cb_index_column_desc);
			this.tabPage1.Controls.Add(this.cb_index_unique);
			this.tabPage1.Controls.Add(this.btn_index_delete);
			this.tabPage1.Controls.Add(this.btn_index_rename);
			this.tabPage1.Controls.Add(this.btn_index_new);
			this.tabPage1.Controls.Add(this.btn_index_remove);
			this.tabPage1.Controls.Add(this.btn_index_add);
			this.tabPage1.Controls.Add(this.label5);
			this.tabPage1.Controls.Add(this.label4);
			this.tabPage1.Controls.Add(this.lb_index_membercols);
			this.tabPage1.Controls.Add(this.lb_index_availablecols);
			this.tabPage1.Controls.Add(this.label6);
			this.tabPage1.Controls.Add(this.cbo_Indexes);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(568, 350);
			this.tabPage1.TabIndex = 1;
			this.tabPage1.Text = "Indexes";
			// 
			// btn_index_down
			// 
			this.btn_index_down.ImageIndex = 4;
			this.btn_index_down.ImageList = this.botoes;
			this.btn_index_down.Location = new System.Drawing.Point(392, 144);
			this.btn_index_down.Name = "btn_index_down";
			this.btn_index_down.Size = new System.Drawing.Size(24, 23);
			this.btn_index_down.TabIndex = 23;
			this.btn_index_down.Click += new System.EventHandler(this.btn_index_down_Click);
			// 
			// btn_index_up
			// 
			this.btn_index_up.ImageIndex = 0;
			this.btn_index_up.ImageList = this.botoes;
			this.btn_index_up.Location = new System.Drawing.Point(392, 112);
			this.btn_index_up.Name = "btn_index_up";
			this.btn_index_up.Size = new System.Drawing.Size(24, 23);
			this.btn_index_up.TabIndex = 22;
			this.btn_index_up.Click += new System.EventHandler(this.btn_index_up_Click);
			// 
			// cb_index_column_desc
			// 
			this.cb_index_column_desc.Checked = true;
			this.cb_index_column_desc.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cb_index_column_desc.Enabled = false;
			this.cb_index_column_desc.Location = new System.Drawing.Point(264, 304);
			this.cb_index_column_desc.Name = "cb_index_column_desc";
			this.cb_index_column_desc.TabIndex = 21;
			this.cb_index_column_desc.Text = "DESC";
			this.cb_index_column_desc.CheckedChanged += new System.EventHandler(this.cb_index_column_desc_CheckedChanged);
			// 
			// cb_index_unique
			// 
			this.cb_index_unique.Checked = true;
			this.cb_index_unique.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cb_index_unique.Enabled = false;
			this.cb_index_unique.Location = new System.Drawing.Point(16, 48);
			this.cb_index_unique.Name = "cb_index_unique";
			this.cb_index_unique.TabIndex = 20;
			this.cb_index_unique.Text = "Unique";
			this.cb_index_unique.CheckedChanged += new System.EventHandler(this.cb_index_unique_CheckedChanged);
			// 
			// btn_index_delete
			// 
			this.btn_index_delete.Location = new System.Drawing.Point(456, 112);
			this.btn_index_delete.Name = "btn_index_delete";
			this.btn_index_delete.Size = new System.Drawing.Size(64, 23);
			this.btn_index_delete.TabIndex = 19;
			this.btn_index_delete.Text = "Delete";
			this.btn_index_delete.Click += new System.EventHandler(this.btn_index_delete_Click);
			// 
			// btn_index_rename
			// 
			this.btn_index_rename.Location = new System.Drawing.Point(456, 80);
			this.btn_index_rename.Name = "btn_index_rename";
			this.btn_index_rename.Size = new System.Drawing.Size(64, 23);
			this.btn_index_rename.TabIndex = 18;
			this.btn_index_rename.Text = "Rename";
			this.btn_index_rename.Click += new System.EventHandler(this.btn_index_rename_Click);
			// 
			// btn_index_new
			// 
			this.btn_index_new.Location = new System.Drawing.Point(456, 48);
			this.btn_index_new.Name = "btn_index_new";
			this.btn_index_new.Size = new System.Drawing.Size(64, 24);
			this.btn_index_new.TabIndex = 17;
			this.btn_index_new.Text = "New";
			this.btn_index_new.Click += new System.EventHandler(this.btn_index_new_Click);
			// 
			// btn_index_remove
			// 
			this.btn_index_remove.ImageIndex = 6;
			this.btn_index_remove.ImageList = this.botoes;
			this.btn_index_remove.Location = new System.Drawing.Point(192, 176);
			this.btn_index_remove.Name = "btn_index_remove";
			this.btn_index_remove.Size = new System.Drawing.Size(24, 23);
			this.btn_index_remove.TabIndex = 5;
			this.btn_index_remove.Click += new System.EventHandler(this.btn_index_remove_Click);
			// 
			// btn_index_add
			// 
			this.btn_index_add.ImageIndex = 2;
			this.btn_index_add.ImageList = this.botoes;
			this.btn_index_add.Location = new System.Drawing.Point(192, 144);
			this.btn_index_add.Name = "btn_index_add";
			this.btn_index_add.Size = new System.Drawing.Size(24, 23);
			this.btn_index_add.TabIndex = 4;
			this.btn_index_add.Click += new System.EventHandler(this.btn_index_add_Click);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(264, 80);
			this.label5.Name = "label5";
			this.label5.TabIndex = 3;
			this.label5.Text = "Index Members";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(16, 80);
			this.label4.Name = "label4";
			this.label4.TabIndex = 2;
			this.label4.Text = "Available Columns";
			// 
			// lb_index_membercols
			// 
			this.lb_index_membercols.Items.AddRange(new object[] {
																	 "ID_EMPLOYEE"});
			this.lb_index_membercols.Location = new System.Drawing.Point(264, 112);
			this.lb_index_membercols.Name = "lb_index_membercols";
			this.lb_index_membercols.Size = new System.Drawing.Size(120, 186);
			this.lb_index_membercols.TabIndex = 1;
			this.lb_index_membercols.SelectedIndexChanged += new System.EventHandler(this.lb_index_membercols_SelectedIndexChanged);
			// 
			// lb_index_availablecols
			// 
			this.lb_index_availablecols.Items.AddRange(new object[] {
																		"NAME",
																		"BIRTHDATE",
																		"SSN",
																		"ID_DEPT"});
			this.lb_index_availablecols.Location = new System.Drawing.Point(16, 112);
			this.lb_index_availablecols.Name = "lb_index_availablecols";
			this.lb_index_availablecols.Size = new System.Drawing.Size(120, 186);
			this.lb_index_availablecols.TabIndex = 0;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(16, 16);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(56, 23);
			this.label6.TabIndex = 16;
			this.label6.Text = "Index";
			// 
			// cbo_Indexes
			// 
			this.cbo_Indexes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbo_Indexes.Location = new System.Drawing.Point(72, 16);
			this.cbo_Indexes.Name = "cbo_Indexes";
			this.cbo_Indexes.Size = new System.Drawing.Size(456, 21);
			this.cbo_Indexes.TabIndex = 15;
			this.cbo_Indexes.SelectedIndexChanged += new System.EventHandler(this.cbo_Indexes_SelectedIndexChanged);
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.groupBox2);
			this.tabPage2.Controls.Add(this.groupBox1);
			this.tabPage2.Controls.Add(this.label7);
			this.tabPage2.Controls.Add(this.cbo_relationship);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(568, 350);
			this.tabPage2.TabIndex = 2;
			this.tabPage2.Text = "Relationships";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.cbo_relationship_parentupdate);
			this.groupBox2.Controls.Add(this.label13);
			this.groupBox2.Controls.Add(this.label11);
			this.groupBox2.Controls.Add(this.cbo_relationship_parentdelete);
			this.groupBox2.Location = new System.Drawing.Point(16, 240);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(520, 104);
			this.groupBox2.TabIndex = 27;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Triggers";
			// 
			// cbo_relationship_parentupdate
			// 
			this.cbo_relationship_parentupdate.Items.AddRange(new object[] {
																			   "CASCADE",
																			   "NONE"});
			this.cbo_relationship_parentupdate.Location = new System.Drawing.Point(96, 72);
			this.cbo_relationship_parentupdate.Name = "cbo_relationship_parentupdate";
			this.cbo_relationship_parentupdate.Size = new System.Drawing.Size(160, 21);
			this.cbo_relationship_parentupdate.TabIndex = 30;
			this.cbo_relationship_parentupdate.Text = "CASCADE";
			// 
			// label13
			// 
			this.label13.Location = new System.Drawing.Point(16, 72);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(80, 23);
			this.label13.TabIndex = 29;
			this.label13.Text = "Parent Update";
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(16, 24);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(80, 23);
			this.label11.TabIndex = 25;
			this.label11.Text = "Parent Delete";
			// 
			// cbo_relationship_parentdelete
			// 
			this.cbo_relationship_parentdelete.Items.AddRange(new object[] {
																			   "CASCADE",
																			   "NONE"});
			this.cbo_relationship_parentdelete.Location = new System.Drawing.Point(96, 24);
			this.cbo_relationship_parentdelete.Name = "cbo_relationship_parentdelete";
			this.cbo_relationship_parentdelete.Size = new System.Drawing.Size(160, 21);
			this.cbo_relationship_parentdelete.TabIndex = 24;
			this.cbo_relationship_parentdelete.Text = "CASCADE";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label8);
			this.groupBox1.Controls.Add(this.label10);
			this.groupBox1.Controls.Add(this.label9);
			this.groupBox1.Controls.Add(this.lb_relationship_columns);
			this.groupBox1.Controls.Add(this.cbo_relationship_migratedindex);
			this.groupBox1.Location = new System.Drawing.Point(16, 48);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(520, 184);
			this.groupBox1.TabIndex = 26;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Migrated Index";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(16, 24);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(80, 23);
			this.label8.TabIndex = 20;
			this.label8.Text = "Migrated Index";
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(208, 48);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(100, 16);
			this.label10.TabIndex = 23;
			this.label10.Text = "Alias";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(16, 48);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(100, 16);
			this.label9.TabIndex = 22;
			this.label9.Text = "Migrated Columns";
			// 
			// lb_relationship_columns
			// 
			this.lb_relationship_columns.ColumnWidth = 30;
			this.lb_relationship_columns.Items.AddRange(new object[] {
																		 "ID_DEPARTMENT"});
			this.lb_relationship_columns.Location = new System.Drawing.Point(24, 80);
			this.lb_relationship_columns.MultiColumn = true;
			this.lb_relationship_columns.Name = "lb_relationship_columns";
			this.lb_relationship_columns.Size = new System.Drawing.Size(344, 95);
			this.lb_relationship_columns.TabIndex = 21;
			// 
			// cbo_relationship_migratedindex
			// 
			this.cbo_relationship_migratedindex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbo_relationship_migratedindex.Items.AddRange(new object[] {
																				"(Department) PK_Department"});
			this.cbo_relationship_migratedindex.Location = new System.Drawing.Point(112, 24);
			this.cbo_relationship_migratedindex.Name = "cbo_relationship_migratedindex";
			this.cbo_relationship_migratedindex.Size = new System.Drawing.Size(392, 21);
			this.cbo_relationship_migratedindex.TabIndex = 19;
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(8, 16);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(80, 23);
			this.label7.TabIndex = 18;
			this.label7.Text = "Relationship";
			// 
			// cbo_relationship
			// 
			this.cbo_relationship.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbo_relationship.Items.AddRange(new object[] {
																  "Department R23 Employee"});
			this.cbo_relationship.Location = new System.Drawing.Point(104, 16);
			this.cbo_relationship.Name = "cbo_relationship";
			this.cbo_relationship.Size = new System.Drawing.Size(424, 21);
			this.cbo_relationship.TabIndex = 17;
			// 
			// btn_ok
			// 
			this.btn_ok.Location = new System.Drawing.Point(40, 456);
			this.btn_ok.Name = "btn_ok";
			this.btn_ok.Size = new System.Drawing.Size(56, 23);
			this.btn_ok.TabIndex = 13;
			this.btn_ok.Text = "OK";
			this.btn_ok.Click += new System.EventHandler(this.btn_ok_Click);
			// 
			// cbo_tables
			// 
			this.cbo_tables.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbo_tables.Items.AddRange(new object[] {
														"Employee",
														"Department",
														"Company",
														"Location"});
			this.cbo_tables.Location = new System.Drawing.Point(72, 24);
			this.cbo_tables.Name = "cbo_tables";
			this.cbo_tables.Size = new System.Drawing.Size(512, 21);
			this.cbo_tables.TabIndex = 9;
			this.cbo_tables.SelectedIndexChanged += new System.EventHandler(this.cbo_tables_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(24, 24);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(40, 23);
			this.label3.TabIndex = 10;
			this.label3.Text = "Entity";
			// 
			// frmEditEntity
			// 
			this.AcceptButton = this.btn_ok;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(624, 494);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.cbo_tables);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.btn_ok);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmEditEntity";
			this.Text = "Edit Table";
			this.tabControl1.ResumeLayout(false);
			this.tabColumns.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Re-syncs the table combo and column list with entity and then rebuilds the index page;
		/// clearing lb_columns drops its selection, so callers that need it restore it with
		/// SelectColumn.
		/// </summary>
		protected void UpdateColumns()
		{
			// Selecting the same item again raises no change event; a different match fires
			// cbo_tables_SelectedIndexChanged.
			for(int i=0; i<cbo_tables.Items.Count; i++)
				if (cbo_tables.Items[i].ToString().Equals(entity.TableName))
					cbo_tables.SelectedItem = cbo_tables.Items[i];
			
			lb_columns.Items.Clear();
			for (int c = 0; c < entity.m_Cols.m_Columns.GetLength(0); c++) 
				lb_columns.Items.Add(entity.m_Cols.m_Columns[c].ColumnName);
			// The index page shown lists the columns too, so it is rebuilt with them.
			UpdateIndex();
		}

		/// <summary>
		/// Loads the datatype and NOT NULL flag of the first column with the selected name; setting
		/// them fires the two change handlers below, which write the same values back.
		/// </summary>
		private void lb_columns_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lb_columns.SelectedItem==null)
				return;

			string name = lb_columns.SelectedItem.ToString();
			for (int c = 0; c < entity.m_Cols.m_Columns.GetLength(0); c++) 
				if (entity.m_Cols.m_Columns[c].ColumnName.Equals(name))
				{
					cbo_columns_datatype.Text = entity.m_Cols.m_Columns[c].typeName;
					cb_columns_notnull.Checked = entity.m_Cols.m_Columns[c].NOTNULL;
					break;
				}
		}


		/// <summary>
		/// Writes the chosen datatype to the first column whose name matches the selection.
		/// </summary>
		private void cbo_columns_datatype_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lb_columns.SelectedItem==null)
				return;

			string name = lb_columns.SelectedItem.ToString();
			for (int c = 0; c < entity.m_Cols.m_Columns.GetLength(0); c++)
				if (entity.m_Cols.m_Columns[c].ColumnName.Equals(name))
				{
					entity.m_Cols.m_Columns[c].typeName = cbo_columns_datatype.Text;
					break;
				}
		}


		/// <summary>
		/// Stores the checkbox state as the NOT NULL flag of the selected column.
		/// </summary>
		private void cb_columns_notnull_CheckedChanged(object sender, EventArgs e)
		{
			if (lb_columns.SelectedItem==null)
				return;

			string nome = lb_columns.SelectedItem.ToString();
			for (int c = 0; c < entity.m_Cols.m_Columns.GetLength(0); c++)
				if (entity.m_Cols.m_Columns[c].ColumnName.Equals(nome))
				{
					entity.m_Cols.m_Columns[c].NOTNULL = cb_columns_notnull.Checked;
					break;
				}
		}

		/// <summary>
		/// Swaps the selected column with the one before it; for example, [A, B, C] with C selected
		/// (c = 2) becomes [A, C, B]. At c = 0 the order stays the same.
		/// </summary>
		private void btn_columns_up_Click(object sender, EventArgs e)
		{
			if (lb_columns.SelectedItem==null)
				return;

			string coluna = lb_columns.SelectedItem.ToString();
			for (int c = 0; c < entity.m_Cols.m_Columns.GetLength(0); c++)
				if (entity.m_Cols.m_Columns[c].ColumnName.Equals(coluna))
				{
					if (c>0)
					{
						Column col = entity.m_Cols.m_Columns[c-1];
						entity.m_Cols.m_Columns[c-1] = entity.m_Cols.m_Columns[c];
						entity.m_Cols.m_Columns[c] = col;
						UpdateColumns();
					}
					break;
				}

			// The rebuild cleared the selection, so the moved column is selected again by name.
			SelectColumn(coluna);
		}

		private void btn_columns_down_Click(object sender, EventArgs e)
		{
			if (lb_columns.SelectedItem==null)
				return;

			string coluna = lb_columns.SelectedItem.ToString();
			for (int c = 0; c < entity.m_Cols.m_Columns.GetLength(0); c++)
				if (entity.m_Cols.m_Columns[c].ColumnName.Equals(coluna))
				{
					// The last column has no successor to swap with, so it stays where it is.
					if (c<entity.m_Cols.m_Columns.GetLength(0)-1)
					{
						Column col = entity.m_Cols.m_Columns[c+1];
						entity.m_Cols.m_Columns[c+1] = entity.m_Cols.m_Columns[c];
						entity.m_Cols.m_Columns[c] = col;
						UpdateColumns();
					}
					break;
				}

			SelectColumn(coluna);
		}

		/// <summary>
		/// Selects the last list item whose text equals the name; if nothing matches, the selection
		/// is left as it is.
		/// </summary>
		private void SelectColumn(string coluna) 
		{
			for(int i=0; i<lb_columns.Items.Count; i++)
				if (lb_columns.Items[i].ToString().Equals(coluna))
					lb_columns.SelectedItem = lb_columns.Items[i];
		}

		private void btn_ok_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void btn_columns_rename_Click(object sender, EventArgs e)
		{
			if (lb_columns.SelectedItem==null)
				return;

			string coluna = lb_columns.SelectedItem.ToString();
			for (int c = 0; c < entity.m_Cols.m_Columns.GetLength(0); c++)
				if (entity.m_Cols.m_Columns[c].ColumnName.Equals(coluna))
				{
					// Interaction.InputBox returns an empty string when cancelled, so the empty
					// check keeps the old name.
					string nome = Microsoft.VisualBasic.Interaction.InputBox("New name:", "Rename", coluna, 100, 100);
					if (nome!=null && nome.Length>0)
						entity.m_Cols.m_Columns[c].ColumnName = nome;
					UpdateColumns();
					break;
				}

			// Selects by the old name, which finds an item only when the name was kept.
			SelectColumn(coluna);
		}


		private void btn_columns_delete_Click(object sender, EventArgs e)
		{
			if (lb_columns.SelectedItem==null)
				return;

			string coluna = lb_columns.SelectedItem.ToString();
			for (int c = 0; c < entity.m_Cols.m_Columns.GetLength(0); c++)
				if (entity.m_Cols.m_Columns[c].ColumnName.Equals(coluna))
				{
					// A deleted column leaves the indexes too.
					foreach (Index ind in entity.m_Indexes)
						if (Array.IndexOf(ind.m_Columns, entity.m_Cols.m_Columns[c]) >= 0)
							ind.DelColumn(entity.m_Cols.m_Columns[c]);
					// Indexes are purged first, while m_Columns[c] still refers to the column
					// being removed.
					entity.m_Cols.DelColumn(entity.m_Cols.m_Columns[c]);
					UpdateColumns();
					break;
				}
		}

		private void btn_columns_new_Click(object sender, EventArgs e)
		{
			// New columns start as Integer and nullable; a cancelled prompt adds nothing, but the
			// lists are still rebuilt.
			string nome = Microsoft.VisualBasic.Interaction.InputBox("Column Name:", "New column", "ColumnName", 100, 100);
			if (nome!=null && nome.Length>0)
				entity.m_Cols.AddColumn(new Column(nome, "Integer", false));
			UpdateColumns();
			SelectColumn(nome);
		}

		/// <summary>
		/// Switches the form to the first Entity whose TableName equals the picked text; if none
		/// matches, entity stays unchanged.
		/// </summary>
		private void cbo_tables_SelectedIndexChanged(object sender, EventArgs e)
		{
			string s = cbo_tables.SelectedItem.ToString();
			foreach (Box bx in m_Document.Boxes) 
			{
				Entity ent  = bx as Entity;
				if(ent!=null && ent.TableName.Equals(s))
				{
					entity = ent;
					break;
				}
			}
			UpdateColumns();
			// The index page follows the entity too: the combo lists its own indexes, and its index
			// of the same name is picked, else its first.
			object n = cbo_Indexes.SelectedItem;
			cbo_Indexes.Items.Clear();
			foreach (Index ind in entity.m_Indexes)
				cbo_Indexes.Items.Add(ind.Name);
			// For example, if the old selection "PK_A" is missing from the new entity, IndexOf
			// gives -1 and Math.Max turns it into 0, the first index. Setting SelectedIndex fires
			// cbo_Indexes_SelectedIndexChanged, which updates index.
			if (n != null)
				cbo_Indexes.SelectedIndex = Math.Max(cbo_Indexes.Items.IndexOf(n), 0);
		}

		/// <summary>
		/// Points index at the current entity's index with the selected name; if no name matches,
		/// index keeps its old value before the lists are rebuilt.
		/// </summary>
		private void cbo_Indexes_SelectedIndexChanged(object sender, EventArgs e)
		{
			string n = cbo_Indexes.SelectedItem.ToString();

			foreach (Index ind in entity.m_Indexes)
				if (ind.Name == n)
				{
					index = ind;
					break;
				}

			UpdateIndex();
		}

		/// <summary>
		/// Shows the current index: the uniqueness checkbox by index type, then the columns split
		/// into members and non-members.
		/// </summary>
		protected void UpdateIndex()
		{
			if (index == null)
				return;

			// PKIndex is tested before UniqueIndex, so a type that is both gets the checked,
			// locked state.
			if (index is PKIndex) 
			{
				cb_index_unique.Checked = true;
				cb_index_unique.Enabled = false;
			}
			else if (index is UniqueIndex) 
			{
				cb_index_unique.Checked = true;
				cb_index_unique.Enabled = true;
			}
			else 
			{
				cb_index_unique.Checked = false;
				cb_index_unique.Enabled = true;
			}

			lb_index_availablecols.Items.Clear();
			lb_index_membercols.Items.Clear();

			// Available columns are the entity's columns, in entity order, whose names match no
			// member name. For example, columns [ID, NAME, SSN] with members [SSN] give available
			// ID and NAME.
			for (int col = 0; col < entity.m_Cols.m_Columns.GetLength(0); col++) 
			{
				bool isMember = false;
				for (int member = 0; member < index.m_Columns.GetLength(0); member++)
					if (entity.m_Cols.m_Columns[col].ColumnName == index.m_Columns[member].ColumnName)
						isMember = true;
				if (isMember) 
				{
					continue;
				}
				lb_index_availablecols.Items.Add(entity.m_Cols.m_Columns[col].ColumnName);
			}

			// Members are listed in index order, which is the order the up and down buttons
			// change.
			for (int col = 0; col < index.m_Columns.GetLength(0); col++)
			{
				lb_index_membercols.Items.Add(index.m_Columns[col].ColumnName);
			}
		}


		private void cb_index_unique_CheckedChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// asc runs parallel to m_Columns, so the DESC box shows the inverse of the flag at the
		/// same position; setting it fires the handler below, which stores the same value.
		/// </summary>
		private void lb_index_membercols_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lb_index_membercols.SelectedItem==null)
				return;
			string nome = lb_index_membercols.SelectedItem.ToString();
			for (int c = 0; c < index.m_Columns.GetLength(0); c++)
				if (index.m_Columns[c].ColumnName==nome)
				{
					cb_index_column_desc.Enabled = true;
					cb_index_column_desc.Checked = !index.asc[c];
					break;
				}
		}

		/// <summary>
		/// Stores the inverse of DESC as the ascending flag of the selected member column.
		/// </summary>
		private void cb_index_column_desc_CheckedChanged(object sender, EventArgs e)
		{
			if (lb_index_membercols.SelectedItem==null)
				return;
			string nome = lb_index_membercols.SelectedItem.ToString();
			for (int c = 0; c < index.m_Columns.GetLength(0); c++)
				if (index.m_Columns[c].ColumnName==nome)
				{
					index.asc[c] = !cb_index_column_desc.Checked;
					break;
				}
		}

		/// <summary>
		/// Looks up the Column object by its name and appends it to the index; the rebuild then
		/// moves it from the available list to the member list.
		/// </summary>
		private void btn_index_add_Click(object sender, EventArgs e)
		{
			if (lb_index_availablecols.SelectedItem==null)
				return;

			string nome = lb_index_availablecols.SelectedItem.ToString();
			for (int c = 0; c < entity.m_Cols.m_Columns.GetLength(0); c++)
				if (entity.m_Cols.m_Columns[c].ColumnName==nome)
				{
					index.AddColumn(entity.m_Cols.m_Columns[c], true);
					break;
				}

			UpdateIndex();
		}

		private void btn_index_remove_Click(object sender, EventArgs e)
		{
			if (lb_index_membercols.SelectedItem==null)
				return;

			string nome = lb_index_membercols.SelectedItem.ToString();
			for (int c = 0; c < index.m_Columns.GetLength(0); c++)
				if (index.m_Columns[c].ColumnName==nome)
				{
					index.DelColumn(index.m_Columns[c]);
					break;
				}
			
			UpdateIndex();
		}

		/// <summary>
		/// Swaps both the column and its asc flag with the previous position, so each flag stays
		/// with its column; for example, [X asc, Y desc] with Y selected becomes [Y desc, X asc].
		/// </summary>
		private void btn_index_up_Click(object sender, EventArgs e)
		{
			if (lb_index_membercols.SelectedItem==null)
				return;

			string nome = lb_index_membercols.SelectedItem.ToString();
			for (int c = 0; c < index.m_Columns.GetLength(0); c++)
				if (index.m_Columns[c].ColumnName==nome)
				{
					if (c>0)
					{
						Column col = index.m_Columns[c];
						bool b = index.asc[c];

						index.m_Columns[c] = index.m_Columns[c-1];
						index.asc[c] = index.asc[c-1];
						
						index.m_Columns[c-1] = col;
						index.asc[c-1] = b;
					}
					break;
				}
			
			// The rebuild clears the member list, so no member stays selected after the move.
			UpdateIndex();
		}

		private void btn_index_down_Click(object sender, EventArgs e)
		{
			if (lb_index_membercols.SelectedItem==null)
				return;

			string nome = lb_index_membercols.SelectedItem.ToString();
			for (int c = 0; c < index.m_Columns.GetLength(0); c++)
				if (index.m_Columns[c].ColumnName==nome)
				{
					// The last member has nothing after it, so it stays in place.
					if (c<index.m_Columns.GetLength(0)-1)
					{
						Column col = index.m_Columns[c];
						bool b = index.asc[c];
						
						index.m_Columns[c] = index.m_Columns[c+1];
						index.asc[c] = index.asc[c+1];
						
						index.m_Columns[c+1] = col;
						index.asc[c+1] = b;
					}
					break;
				}
			
			UpdateIndex();
		}

		private void btn_index_new_Click(object sender, EventArgs e)
		{
			MessageBox.Show("Recurso não implementado... :(");
		}

		private void btn_index_rename_Click(object sender, EventArgs e)
		{
			// An empty or cancelled input keeps the current index name.
			string nome = Microsoft.VisualBasic.Interaction.InputBox("New name:", "Rename", index.Name, 100, 100);
			if (nome!=null && nome.Length>0)
				index.Name = nome;
			// Writes the name back into the combo in place, so the list shows the new name without
			// being rebuilt.
			cbo_Indexes.Items[cbo_Indexes.SelectedIndex] = index.Name;
		}

		private void btn_index_delete_Click(object sender, EventArgs e)
		{
			// The primary-key index can never be deleted from this form.
			if (index is PKIndex)
				MessageBox.Show("Table MUST have a Primary Key");
			else
			{
				for (int i = 0; i < entity.m_Indexes.GetLength(0); i++)
					if (index==entity.m_Indexes[i])
						MessageBox.Show("recurso não implementado... :(");
			}
		}
	}
}
