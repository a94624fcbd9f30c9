using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization.Formatters.Soap;
using Microsoft.VisualBasic;

namespace ERWon
{
	#region Documents
	
	/// <summary>
	/// Interface que define os métodos que todo Elemento de contexto do ERWon terá que possuir.
	/// </summary>
	public interface IDocumentElement
	{
		/// <summary>
		/// Documento onde a caixa está contida.
		/// </summary>
		[Browsable(false)]
		IDocument Document
		{
			get;
			set;
		}

		/// <summary>
		/// Desenha a caixa na área de desenho particular.
		/// </summary>
		void Draw(Graphics g);

		/// <summary>
		/// Determina se um ponto selecionado pelo mouse está na forma ou não. Usado para identificar elementos clicados.
		/// </summary>
		bool Hit(int X, int Y);
	}

	#endregion
	#region Boxes

	/// <summary>
	/// Interface para as caixas que trabalharemos no ERWon.
	/// </summary>
	public interface IBox : IDocumentElement
	{
		/// <summary>
		/// Posição X do canto superior esquerdo.
		/// </summary>
		[Category("Position"), Description("X position of this Box")]
		int X0
		{
			get;
			set;
		}

		/// <summary>
		/// Opposite corner of X0.
		/// </summary>
		int X1
		{
			get;
			set;
		}

		/// <summary>
		/// Posição Y do canto superior esquerdo.
		/// </summary>
		[Category("Position"), Description("Y position of this Box")]
		int Y0
		{
			get;
			set;
		}

		/// <summary>
		/// Opposite corner of Y0.
		/// </summary>
		int Y1
		{
			get;
			set;
		}

		/// <summary>
		/// Largura do quadrado.
		/// </summary>
		[Category("Dimensions"), Description("Width of this Box")]
		int Width
		{
			get;
			set;
		}

		/// <summary>
		/// Altura do quadrado.
		/// </summary>
		[Category("Dimensions"), Description("Height of this Box")]
		int Height
		{
			get;
			set;
		}

		/// <summary>
		/// Read-only edges, kept hidden from the property grid because they follow from position
		/// and size.
		/// </summary>
		[Browsable(false)]
		int Left
		{
			get;
		}

		[Browsable(false)]
		int Right
		{
			get;
		}

		[Browsable(false)]
		int Top
		{
			get;
		}

		[Browsable(false)]
		int Bottom
		{
			get;
		}

		/// <summary>
		/// Retorna um valor indicando se um ponto está dentro do quadrado ou em um dos vértices. Usado para identificar caso de redimensionamento.
		/// </summary>
		uint HitSpecialPoint(int X, int Y);

		/// <summary>
		/// Retorna o canto da caixa em que X e Y caíram.
		/// </summary>
		Box_Corner GetCorner(int X, int Y);

		/// <summary>
		/// Movimenta a Caixa. 
		/// </summary>
		void Drag(int iDeltaX, int iDeltaY);
	}

	/// <summary>
	/// Canto ou lado da caixa em que X e Y caíram (ver Box.GetCorner).
	/// </summary>
	public enum Box_Corner
	{
		None,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		BottomLeft,
		Left
	}


	#endregion



    /// <summary>
    /// Interface implementada pelo User Control Doc.cs.
    /// Constando dos métodos usados para interação com o Doc.cs.
    /// </summary>

    public interface IControlCallbacks
	{
		/// <summary>
		/// Quando uma Box é selecionada ( Método usado dentro de Doc.cs).
		/// </summary>
		void DocControl_BoxPicked(IBox Picked, bool fResetSelectionSet);

		/// <summary>
		/// Quando uma Line é selecionada (Método usado dentro de Doc.cs).
		/// </summary>
		void DocControl_LinePicked(ILine Picked, bool fResetSelectionSet);

		/// <summary>
		/// Quando o Doumento todo é selecionado (Método usado dentro de Doc.cs).
		/// </summary>
		void DocControl_DocumentPicked(IDocument document, bool fResetSelectionSet);

		/// <summary>
		/// Quando iniciamos o movimentamento de uma caixa (Método usado dentro de Doc.cs).
		/// </summary>
		void DocControl_DragBegin(IDocument document, int iStartX, int iStartY);

		/// <summary>
		/// Quando a caixa continua a ser movimentada (Método usado dentro de Doc.cs).
		/// </summary>
		void DocControl_DragContinue(int iNewX, int iNewY);

		/// <summary>
		/// Quando o movimento termina (Método usado dentro de Doc.cs).
		/// </summary>
		void DocControl_DragEnd(int iNewX, int iNewY);

		/// <summary>
		/// Quando o redimensionamento começa (Método usado dentro de Doc.cs).
		/// </summary>
		void DocControl_ResizeBegin(IDocument document,IBox Picked,Box_Corner BoxCorner,int iNewX, int iNewY);

		/// <summary>
		/// Quando o redimensionamento continua (Método usado dentro de Doc.cs).
		/// </summary>
		void DocControl_ResizeContinue(IBox Picked,int iNewX, int iNewY);

		/// <summary>
		/// Quando o redimensionamento termina (Método usado dentro de Doc.cs).
		/// </summary>
		void DocControl_ResizeEnd(int iNewX, int iNewY);

		/// <summary>
		/// Quando a caixa é criada (Método usado dentro de Doc.cs).
		/// </summary>
		void DocControl_CreateBox(IDocument document, IBox NewBox, int iNewX, int iNewY);

		/// <summary>
		/// Quando a linha é criada (Método usado dentro de Doc.cs).
		/// </summary>
		void DocControl_CreateLine(IDocument document, ILine NewLine, int iNewX, int iNewY);
         
        /// <summary>
        /// Retorna o botão que está selecionado da Toolbar
        /// </summary>
		botao_toolbar BotaoSelecionado();

        /// <summary>
        /// Retorna todos os botões para o estado normal
        /// </summary>
        void Toolbar_Reset();
    }

    /// <summary>
    /// Constantes dos Botões da Toolbar do ERWon.
    /// </summary>
	public enum botao_toolbar
	{
		/// <summary>
		/// Returned by BotaoSelecionado when no toolbar button is pressed.
		/// </summary>
		None = 0,
		SelectionTool = 1,		// Selection tool
		Add_Entity = 2,			// Nova Entidade
		/// <summary>
		/// The numeric values 0 to 8 are explicit, so the order of the members can change without
		/// altering stored or compared values.
		/// </summary>
		Add_NonIdentifying_Relationship = 3, // 1:n Relationships
		Add_Identifying_Relationship = 4,
		Add_Comment = 5,
		Zoom_Inc = 6,
		Zoom_Dec = 7,
		Zoom_Clear = 8
	}

	

	/// <summary>
	/// Descrição dos métodos de visualização dos documentos do ERWon (Doc.cs).
	/// </summary>
	public interface IView
	{
		/// <summary>
		/// Métodos que redesenha o documento.
		/// </summary>
		void Repaint();
	}

	/// <summary>
	/// Descrição dos métodos dos documentos do ERWon.
	/// </summary>
	public interface IDocument
	{
		/// <summary>
		/// Array que guarda as caixas contidas no documento.
		/// </summary>
		ArrayList Boxes
		{ get; }

		/// <summary>
		/// Array que guarda as linhas contidas no documento.
		/// </summary>
		ArrayList Lines
		{ get; }

		/// <summary>
		/// Cor do documento.
		/// </summary>
		Color Background
		{
			get;
		}

		/// <summary>
		/// Propiedade que indica se o documento está selecionado.
		/// </summary>
		bool Selected
		{
			get;
		}

		/// <summary>
		/// Método que desenha o documento.
		/// </summary>
		void Draw(Graphics g, System.Windows.Forms.Control c);
	}

    /// <summary>
    /// Descrição das propriedades e métodos comuns a todas as linhas do ERWon.
    /// </summary>
    /// <remarks>
    /// Observação: Os métodos usados são os mesmos das caixas, por isso daí o uso da herança com o DocumentElement.
    /// </remarks>
	public interface ILine : IDocumentElement
	{
		/// <summary>
		/// Caixa de onde parte o segmento.
		/// </summary>
		[Browsable(false)]
		IBox Source{get;set;}

		/// <summary>
		/// Caixa de onde coincide a fim do segmento.
		/// </summary>
		[Browsable(false)]
		IBox Destination{get;set;}
	}
}
