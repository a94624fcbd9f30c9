/*
 * Draws an entity box as a table: its name in a strip above the box, its primary-key columns in a
 * top rectangle and all other columns in the rectangle below. The default constructor creates
 * three columns, a primary key on the first and a unique index on the second. It keeps the key
 * both in m_PK and in m_Indexes. Serialization and the clipboard copy carry the name, columns and
 * indexes along with the box fields from Box. Eight handles sit at the corners and edge midpoints.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace ERWon
{
    [Serializable]
    [DefaultProperty("TableName")]
    public class Entity : Box, ISerializable
    {

        protected string m_TableName;

        /// <summary>
        /// Must also be an element of m_Indexes, since CreateClipboardCopy finds the copied key by
        /// its position there.
        /// </summary>
        public PKIndex m_PK;
        public ColumnCollection m_Cols;

        public Index[] m_Indexes;

        [Category("Data"), Description("Physical Table name")]
        public string TableName
        {
            get { return m_TableName; }
            set { m_TableName = value; }
        }

        /// <summary>
        /// The Box constructor runs first and sets 40x40; this replaces the size with 80 wide and
        /// 90 high, still at the origin.
        /// </summary>
        public Entity()
        {
            Height = 90;
            Width = 80;
            Foreground = Color.Black;
            Background = Color.White;


            TableName = "TableName";  
            m_Indexes = new Index[2];
            m_Cols = new ColumnCollection();

            // CRIAR DEFAULT: COLUNA CHAVE
            m_Cols.AddColumn(new Column("ID_Table", "Integer", true));
            // The third argument is the NOTNULL flag, which CreateClipboardCopy reads back when
            // copying columns.
            m_Cols.AddColumn(new Column("Description", "String", false));
            m_Cols.AddColumn(new Column("Height", "Double", false));
            m_PK = new PKIndex("PK_1");
            m_PK.AddColumn(m_Cols.m_Columns[0], true);
            m_Indexes[0] = m_PK;
            Index newIndex = new UniqueIndex("AK_1");
            newIndex.AddColumn(m_Cols.m_Columns[1], false);
            m_Indexes[1] = newIndex;
        }



        /// <summary>
        /// The Box constructor reads the geometry, text, colours and parent first; the keys here
        /// match GetObjectData.
        /// </summary>
        protected Entity(SerializationInfo Info, StreamingContext Context) : base(Info, Context)
        {
            TableName = Info.GetString("TableName");

            m_Cols = Info.GetValue("m_Cols", typeof(ColumnCollection)) as ColumnCollection;
            m_PK = Info.GetValue("m_PK", typeof(PKIndex))as PKIndex;
            m_Indexes = Info.GetValue("m_Indexes", typeof(Index[])) as Index[];
        }

        public override void GetObjectData(SerializationInfo Info, StreamingContext Context)
        {
            base.GetObjectData(Info, Context);
            Info.AddValue("TableName", TableName);

            Info.AddValue("m_Cols", m_Cols);
            Info.AddValue("m_PK", m_PK);
            Info.AddValue("m_Indexes", m_Indexes);
        }     

        public override uint SpecialPoints
        {
            get
            {
                return 8;
            }
        }

        /// <summary>
        /// IDs run clockwise from the top-left corner, the order Box.GetCorner expects. Midpoints
        /// use integer division, so Left 0 and Right 81 give 40, and an unknown ID gives (0,0).
        /// </summary>
        public override Point GetSpecialPoint(uint ConnectionID)
        {
            switch (ConnectionID)
            {
                case 1: return new Point(Left, Top);
                case 2: return new Point((Left + Right) / 2, Top);
                case 3: return new Point(Right, Top);
                case 4: return new Point(Right, (Top + Bottom) / 2);
                case 5: return new Point(Right, Bottom);
                case 6: return new Point((Left + Right) / 2, Bottom);
                case 7: return new Point(Left, Bottom);
                case 8: return new Point(Left, (Top + Bottom) / 2);
            }
            return new Point(0, 0);
        }


        public override void Draw(Graphics g)
        {

            Brush BackgroundColor = null;
            Brush ForegroundColor = null;
            Pen ForegroundColorPen = null;

            BackgroundColor = new SolidBrush(m_Background);
            ForegroundColor = new SolidBrush(m_Foreground);
            ForegroundColorPen = new Pen(m_Foreground, 2);

            // Preenche o retângulo com a cor de fundo da entidade
            g.FillRectangle(BackgroundColor, Left, Top, Width, Height);

            // COLUNAS COM VALOR NA CHAVE
            string colKey = "";
            string colNonKey = "";

            int i;
            
            // loop para atribuir as colunas primárias (chaves)
            for (i = 0; i < this.m_PK.m_Columns.GetLength(0); i++)
                colKey = colKey + "\n" + this.m_PK.m_Columns[i].ColumnName;
                
            // Passing an empty array makes TrimStart remove all leading white space.
            colKey = colKey.TrimStart(new char[0]); // Remove line break at the beginning

            // Loop para as colunas chave restantes; atribui valor diferente
            int j;
            // A column counts as a key when its name equals a primary-key column's name, so
            // matching is by name, not by reference.
            for (i = 0; i < this.m_Cols.m_Columns.GetLength(0); i++)
            {
                bool isKey = false;
                for (j = 0; j < this.m_PK.m_Columns.GetLength(0); j++)
                {
                    if (this.m_PK.m_Columns[j].ColumnName.Equals(this.m_Cols.m_Columns[i].ColumnName))
                        isKey = true;
                }
                if (!isKey)
                    colNonKey = colNonKey + "\n" + this.m_Cols.m_Columns[i].ColumnName;
            }
            colNonKey = colNonKey.TrimStart(new char[0]); // Remove line break at the beginning

            // Retângulo para o NOME da tabela
            RectangleF PhysicalRec = new RectangleF(new PointF(Left, Top - 20), new SizeF(Width + 100, 20));

            // Retângulo para as colunas chave
            Size KeySize = new Size(Width, g.MeasureString(colKey, ms_Font).ToSize().Height);
            Rectangle KeyRec = new Rectangle(new Point(Left, Top), KeySize);
            KeyRec.Height = Math.Min(KeyRec.Height, Height);
            
            // Retângulo para as colunas sem chave
            Size OtherColsSize = new Size(Width, Height - KeyRec.Height);
            Rectangle OtherColsRec = new Rectangle(new Point(Left, Top + KeyRec.Height), OtherColsSize);
            OtherColsRec.Height = Math.Min(OtherColsRec.Height, Height - (KeyRec.Height));
            
            // Define StringFormat.NoWrap no retângulo do texto
            StringFormat Format = new StringFormat(StringFormatFlags.NoWrap);

            // Draws the text
            g.DrawString(m_TableName, ms_Font, ForegroundColor, PhysicalRec, Format);

            // Se a altura do retângulo for maior que 0, a entidade é desenhada
            if (KeyRec.Height > 0)
            {
                g.DrawRectangle(ForegroundColorPen, KeyRec);
                g.DrawString(colKey, ms_Font, ForegroundColor, KeyRec, Format);
            }

            if (OtherColsRec.Height > 0)
            {
                g.DrawRectangle(ForegroundColorPen, OtherColsRec);
                g.DrawString(colNonKey, ms_Font, ForegroundColor, OtherColsRec, Format);
            }

            // The frame colour comes from the document background, so Document must be set before
            // a selected entity is drawn. The frame runs from 6 left of Left to 4 past Right, and
            // likewise from Top to Bottom.
            if (Selected)
            {
                DrawSpecialPoints(g);
                Pen SelectionPen = new Pen(Util.Highlight(this.Document.Background), 1);
                g.DrawRectangle(SelectionPen, Left - 5 - 1, Top - 5 - 1, Width + 5 + 5, Height + 5 + 5);
                SelectionPen.Dispose();
            }

            BackgroundColor.Dispose();
            ForegroundColor.Dispose();
            ForegroundColorPen.Dispose();

        }

        public override DocElement CreateClipboardCopy()
        {
            // The base copy is built by the Entity constructor, so it already has default columns
            // and indexes, which are replaced below.
            Entity Copy = base.CreateClipboardCopy() as Entity;
            Copy.TableName = TableName;
            // Columns are rebuilt as new objects, and m_PK and m_Indexes on them, each index member
            // at the same place in the copy's columns.
            Copy.m_Cols = new ColumnCollection();

            for (int i = 0; i < m_Cols.m_Columns.GetLength(0); i++)
                Copy.m_Cols.AddColumn(new Column(m_Cols.m_Columns[i].ColumnName, m_Cols.m_Columns[i].typeName, m_Cols.m_Columns[i].NOTNULL));

            Copy.m_Indexes = new Index[m_Indexes.Length];
            for (int i = 0; i < m_Indexes.Length; i++)
            {
                // Each index is rebuilt as the same runtime type by passing its Name to a
                // one-argument constructor.
                Copy.m_Indexes[i] = (Index)Activator.CreateInstance(m_Indexes[i].GetType(), m_Indexes[i].Name);
                for (int c = 0; c < m_Indexes[i].m_Columns.Length; c++)
                    Copy.m_Indexes[i].AddColumn(Copy.m_Cols.m_Columns[Array.IndexOf(m_Cols.m_Columns, m_Indexes[i].m_Columns[c])], m_Indexes[i].asc[c]);
            }
            // The copied key is the copied index at m_PK's position in m_Indexes.
            Copy.m_PK = Copy.m_Indexes[Array.IndexOf(m_Indexes, m_PK)] as PKIndex;

            return Copy;
        }
    }
}
