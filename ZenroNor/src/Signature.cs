using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace ZenroNor
{
	/// <summary>
	/// The signature class represents the ink signature being manipulated by the viewer or capture.
	/// </summary>
	public class Signature : IDisposable
	{
		private List<List<Coordinate>> sigStrokes;
		private Bitmap bitmap;
		private Graphics graphics;
		private int previousStroke;
		private int previousCoordinate;
		/// <summary>
		/// -1 never matches a real setting, so the first render always sets up a fresh image.
		/// </summary>
		private int lastLineThickness = -1;
		private int lastWidth = -1;
		private int lastHeight = -1;
		private Color lastForeColor = Color.Black;
		private Color lastBackColor = Color.White;

		/// <summary>
		/// Constructor for Renderable Signature (used by Viewer)
		/// </summary>
		public Signature()
		{
			sigStrokes = new List<List<Coordinate>>();

			bitmap = null;
			graphics = null;
		}

		/// <summary>
		/// Adds a point to the signature
		/// </summary>
		/// <param name="c">Coordinate of the sample</param>
		public void AddPoint(Coordinate c)
		{
			// A pen-up sample only ends the current stroke and is not stored, so several pen-ups
			// in a row leave empty strokes.
			if (!c.IsPenDown() || sigStrokes.Count == 0)
			{
				sigStrokes.Add(new List<Coordinate>());
			}
			if (c.IsPenDown())
			{
				sigStrokes[sigStrokes.Count - 1].Add(c);
			}
		}

		/// <summary>
		/// Returns the strokes of a Signature
		/// </summary>
		/// <returns>The strokes of a Signature.</returns>
		public List<List<Coordinate>> GetStrokes()
		{
			return sigStrokes;
		}

		/// <summary>
		/// Clears the Object of all points and data associated
		/// </summary>
		public void Clear()
		{
			sigStrokes.Clear();
			bitmap = null;
			graphics?.Dispose();
			graphics = null;
			previousStroke = 0;
			previousCoordinate = 0;
			lastWidth = -1;
			lastHeight = -1;
			lastForeColor = Color.Black;
			lastBackColor = Color.White;
			lastLineThickness = -1;
		}

        ///<summary>
        /// Renders a processed image of a Sig with point data on a blank image
        /// </summary>
        /// <param name="width">Output Window Width</param>
        /// <param name="height">Output Window Height</param>
        /// <param name="foreColor">Foreground color of signature (corresponds to pen down area)</param>
        /// <param name="backColor">Background color of signature (corresponds to empty space)</param>
        /// <param name="lineThickness">Thickness of lines that are drawn.</param>
        /// <returns>Image of signature rendered in window of size <i>width</i>x<i>height</i></returns>
        public Image RenderSignature(int width, int height, Color foreColor, Color backColor, int lineThickness)
        {
            // A change to size, colours or thickness throws away the cached image and restarts at
            // the first stroke, so the whole signature is drawn again with the new settings.
            if (width != lastWidth || height != lastHeight || lineThickness != lastLineThickness || !foreColor.Equals(lastForeColor) || !backColor.Equals(lastBackColor))
            {
                bitmap = null;
                graphics?.Dispose();
                graphics = null;
                previousCoordinate = 0;
                previousStroke = 0;
                lastWidth = width;
                lastHeight = height;
                lastForeColor = foreColor;
                lastBackColor = backColor;
                lastLineThickness = lineThickness;
            }

			if (bitmap == null)
			{
				bitmap = new Bitmap(width, height);
				graphics = Graphics.FromImage(bitmap);
				graphics.SmoothingMode = SmoothingMode.AntiAlias;
				GraphicsUnit gu = GraphicsUnit.Pixel;
				using (SolidBrush brush = new SolidBrush(backColor))
				{
					graphics.FillRectangle(brush, bitmap.GetBounds(ref gu));
				}
			}
			
            Pen p = new Pen(foreColor, lineThickness);
			p.LineJoin = LineJoin.Round;

			int totalStrokes = sigStrokes.Count;
			for(int currStroke = previousStroke; currStroke < totalStrokes; currStroke++)
			{
				List<Coordinate> stroke = sigStrokes[currStroke];
				int totalCoords = stroke.Count;

				// A stroke with fewer than two points draws nothing.
				for(int currCoordinate = previousCoordinate; currCoordinate < (totalCoords-1); currCoordinate++)
				{
					Coordinate c1 = stroke[currCoordinate];
					Coordinate c2 = stroke[currCoordinate+1];
					double x1 = c1.GetX(), y1 = c1.GetY(), x2 = c2.GetX(), y2 = c2.GetY();
					// Sample coordinates run from 0 to 65535 and are scaled to the output size;
					// for example x 13107 at width 500 gives 100.
					int outputX1 = (int)( (x1 / 65535d) * width);
					int outputY1 = (int)( (y1 / 65535d) * height);
					int outputX2 = (int)( (x2 / 65535d) * width);
					int outputY2 = (int)( (y2 / 65535d) * height);

					graphics.DrawLine(p, new Point(outputX1, outputY1), new Point(outputX2, outputY2));
					previousCoordinate = currCoordinate;
				}
				previousCoordinate = 0;
				// The last stroke is kept, not passed, and is drawn again from its first point on
				// the next call, because more points may have been added to it since.
				previousStroke = currStroke;
			}
			p.Dispose();
			// This is the cached bitmap itself, so later calls draw onto it and Dispose releases
			// it.
			return bitmap;
		}

		/// <inheritdoc />
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Internal disposal function, checks for the presence of a native object
		/// before releasing it.
		/// </summary>
		/// <param name="native">True if native objects are to be released.</param>
		protected virtual void Dispose(bool native)
		{
			if (graphics != null)
			{
				graphics.Dispose();
				graphics = null;
			}
			if (bitmap != null)
			{
				bitmap.Dispose();
				bitmap = null;
			}
		}
	}
}
