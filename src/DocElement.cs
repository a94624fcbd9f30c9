/*
 * Base for every item in a document. It provides a parent link that chains up to the root, a
 * selection flag, serialization of the parent link, a reflection-based clipboard copy and the
 * small square used for handles. ParentDocument walks the chain to its end, while Document reads
 * only the direct parent as an IDocument.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ERWon
{
    [Serializable]
    public abstract class DocElement : ISerializable
    {
        protected DocElement m_Parent;
        protected DocElement m_OriginalElement;
        /// <summary>
        /// Not serialized, so a loaded element starts unselected.
        /// </summary>
        protected bool m_fSelected = false;
        [Browsable(false)]
        public bool Selected
        {
            get { return m_fSelected; }
        }

        public DocElement() { }

        protected DocElement(SerializationInfo Info, StreamingContext Context)
        {
            // A stored parent that is not a DocElement reads back as null.
            m_Parent = Info.GetValue("Parent", typeof(Object)) as DocElement;
        }

        public virtual void GetObjectData(SerializationInfo Info, StreamingContext Context)
        {
            Info.AddValue("Parent", m_Parent);
        }

        [Browsable(false)]
        public DocElement Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; }
        }

        [Browsable(false)]
        public IDocument Document
        {
            // Reads null when the parent is not an IDocument; the setter stores null for a value
            // that is not a DocElement.
            get { return m_Parent as IDocument; }
            set { m_Parent = value as DocElement; }
        }

        /// <summary>
        /// Returns the root of the parent chain, or null if that root is not a Document; a Document
        /// with no parent returns itself.
        /// </summary>
        public Document ParentDocument()
        {
            DocElement Subject = this;
            while (Subject.m_Parent != null)
                Subject = Subject.m_Parent;
            return Subject as Document;
        }

        [Browsable(false)]
        public DocElement OriginalElement
        {
            get { return m_OriginalElement; }
            // Only null is accepted and any other value throws, so in this class only
            // CreateClipboardCopy sets a non-null original.
            set { if (value == null) m_OriginalElement = null; else throw new Exception(); }
        }

        public void Select()
        {
            m_fSelected = true;
        }

        public void Deselect()
        {
            m_fSelected = false;
        }

        /// <summary>
        /// Starts from the parent, so an element is not its own child, and checks every ancestor,
        /// not only the direct parent.
        /// </summary>
        public bool ChildOf(DocElement Parent)
        {
            for (DocElement S = this.Parent; S != null; S = S.Parent)
                if (S == Parent)
                    return true;
            return false;
        }

        /// <summary>
        /// Requires a public parameterless constructor on the runtime type, or Constructor is null
        /// and Invoke throws. Subclasses copy their own state after this call.
        /// </summary>
        public virtual DocElement CreateClipboardCopy()
        {
            Type DocElementType = this.GetType();
            Type[] Args = new Type[0];
            ConstructorInfo Constructor = DocElementType.GetConstructor(Args);
            DocElement Element = Constructor.Invoke(Args) as DocElement;
            Element.m_OriginalElement = this;
            return Element;
        }

        public virtual void Drag(int iDeltaX, int iDeltaY)
        {
        }
        /// <summary>
        /// A 5x5 square from X-2 to X+2, centred on the point: a handle at (40,20) fills (38,18) to
        /// (42,22).
        /// </summary>
        protected void DrawSpecialPoint(Graphics g, int X, int Y)
        {
            Brush Br = new SolidBrush(Color.Black);
            g.FillRectangle(Br, X - 2, Y - 2, 5, 5);
            Br.Dispose();
        }
    }
}
