/*
 * Shared helpers for diagram elements: color-to-text conversion for serialization, highlight
 * colors for selection, point hit tests, and a binder that limits which types a loaded diagram may
 * name. Line writes its color with ColorToString and reads it back with StringToColor, so the two
 * text formats must stay matched.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Runtime.Serialization;

namespace ERWon
{
	public class Util 
	{
		public const int hittest_precision = 2;


		public enum ColorFormat
		{
			NamedColor = 0,
			ARGBColor  = 1,
		}

		public static String ColorToString( Color color )
		{
			// Named colors are stored as the enum name and color name, such as "NamedColor:Red".
			// Other colors are stored as "ARGBColor:255:10:20:30".
			if ( color.IsNamedColor == true )
			{
				return String.Format("{0}:{1}",
					Util.ColorFormat.NamedColor, color.Name );
			}
			else 
			{
				return String.Format("{0}:{1}:{2}:{3}:{4}",
					Util.ColorFormat.ARGBColor, 
					color.A,
					color.R,
					color.G,
					color.B );
			}
		}

		public static Color StringToColor( String strColor )
		{
			string[] str = strColor.Split(':');

			// The prefix is parsed ignoring case. A missing field or a channel above 255 throws
			// instead of falling back to the default.
			switch ( (Util.ColorFormat) Enum.Parse(typeof(Util.ColorFormat),  str[0], true) )
			{
				case Util.ColorFormat.NamedColor:
					return Color.FromName( str[1] );

				case Util.ColorFormat.ARGBColor:
					byte a;
					byte r;
					byte g;
					byte b;

					a = byte.Parse( str[1] );
					r = byte.Parse( str[2] );
					g = byte.Parse( str[3] );
					b = byte.Parse( str[4] );

					return Color.FromArgb( a, r, g, b );

				default:
					return Color.White;
			}
		}

		public static Color Highlight( Color Normal )
		{
			// Each channel is shifted by 170 modulo 255, so 100 becomes 15.
			byte r = (byte) ( ( Normal.R + 170 ) % 255 );
			byte g = (byte) ( ( Normal.G + 170 ) % 255 );
			byte b = (byte) ( ( Normal.B + 170 ) % 255 );
			return Color.FromArgb( r, g, b );
		}

		public static bool HitTest( Point ThisPoint, int X, int Y )
		{
			// Both axes must differ by less than 2, so only points within one pixel count as a
			// hit.
			return ( Math.Abs( ThisPoint.X - X ) < hittest_precision && Math.Abs( ThisPoint.Y - Y ) < hittest_precision );
		}
	}

	/// <summary>
	/// Lets a diagram file name only the types a diagram is made of: the program's own, and
	/// ArrayList, object, string or plain values, or arrays of them. Any other type stops the load.
	/// </summary>
	public class DiagramBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			// The program's own types resolve first. After that, only core-library types whose
			// array element type is allowed get through.
			Type type = typeof(DiagramBinder).Assembly.GetType(typeName);
			if (type != null)
				return type;
			type = typeof(object).Assembly.GetType(typeName);
			Type element = type;
			while (element != null && element.IsArray)
				element = element.GetElementType();
			if (element == typeof(ArrayList) || element == typeof(object) || element == typeof(string) || (element != null && element.IsPrimitive))
				return type;
			throw new SerializationException("Not part of a diagram: " + typeName);
		}
	}

}
