/*
 * Keeps undo and redo history as two stacks of Command objects. Execute runs a command and clears
 * redo. Undo and Redo move a command between the stacks, calling Undo or Execute on it.
 * DocumentClosed removes one document's commands from both stacks and keeps the rest in order.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization.Formatters.Soap;

namespace ERWon
{
    public class CommandProcessor
    {
        private Stack m_UndoStack;
        private Stack m_RedoStack;

        protected void EmptyStack(Stack Commands)
        {
            Commands.Clear();
        }

        /// <summary>
        /// Enumerating a Stack goes top to bottom, so the kept commands are reversed before being
        /// pushed back. For example, with A, B, C from the top and B filtered out, Temp is [A, C],
        /// reversed to [C, A], and pushing leaves A on top again.
        /// </summary>
        protected void FilterStack(Stack Commands, Document Filter)
        {
            ArrayList Temp = new ArrayList();
            foreach (Command Cmd in Commands)
                if (Cmd.ParentDocument != Filter)
                    Temp.Add(Cmd);
            EmptyStack(Commands);
            Temp.Reverse();
            foreach (Command Cmd in Temp)
                Commands.Push(Cmd);
        }

        public CommandProcessor()
        {
            m_UndoStack = new Stack();
            m_RedoStack = new Stack();
        }

        /// <summary>
        /// A command that cannot be undone clears the whole undo stack, so Undo never steps back
        /// past it.
        /// </summary>
        public void Execute(Command Cmd)
        {
            Cmd.Execute();
            EmptyStack(m_RedoStack);
            if (Cmd.CanUndo)
                m_UndoStack.Push(Cmd);
            else
                EmptyStack(m_UndoStack);
        }

        public void Undo()
        {
            if (m_UndoStack.Count < 1) return;
            Command Cmd = m_UndoStack.Pop() as Command;
            if (Cmd != null)
            {
                Cmd.Undo();
                m_RedoStack.Push(Cmd);
            }
        }

        public void Redo()
        {
            if (m_RedoStack.Count < 1) return;
            Command Cmd = m_RedoStack.Pop() as Command;
            if (Cmd != null)
            {
                Cmd.Execute();
                m_UndoStack.Push(Cmd);
            }
        }

        public bool CanUndo()
        {
            return m_UndoStack.Count > 0;
        }

        public bool CanRedo()
        {
            return m_RedoStack.Count > 0;
        }

        /// <summary>
        /// Returns "" when there is nothing to undo, but null when the top entry is not a Command.
        /// </summary>
        public string UndoText()
        {
            if (m_UndoStack.Count < 1) return "";
            Command Cmd = m_UndoStack.Peek() as Command;
            if (Cmd == null) return null;
            return Cmd.ShortDescription;
        }

        public string RedoText()
        {
            if (m_RedoStack.Count < 1) return "";
            Command Cmd = m_RedoStack.Peek() as Command;
            if (Cmd == null) return null;
            return Cmd.ShortDescription;
        }

        public void DocumentClosed(Document Closed)
        {
            FilterStack(m_UndoStack, Closed);
            FilterStack(m_RedoStack, Closed);
        }
    }

    public abstract class Command
    {
        protected string m_strShortDescription;
        /// <summary>
        /// False by default, so a subclass must set it for Execute to keep the command on the undo
        /// stack.
        /// </summary>
        protected bool m_fCanUndo = false;
        protected Command() { }

        public abstract void Execute();
        public abstract void Undo();

        public bool CanUndo
        {
            get { return m_fCanUndo; }
        }

        public virtual string ShortDescription
        {
            get { return m_strShortDescription; }
        }

        /// <summary>
        /// Null by default. FilterStack drops only commands whose document equals the closed one,
        /// so these survive DocumentClosed.
        /// </summary>
        public virtual Document ParentDocument
        {
            get { return null; }
        }
    }
}
