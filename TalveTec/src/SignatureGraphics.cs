/*
 * Draws signature strokes from pad coordinates onto a white bitmap of the size asked and returns
 * it as base64 BMP. The constructor fixes the scale and offset from the two sizes. Strokes then
 * come either all at once through DrawSignatureFromScratch, or point by point through NewStroke
 * and AddToStroke, and every point passes through ScaleCoordinate. Text goes on through
 * DrawStringOnGraphics, and Dispose releases the graphics and pen.
 */
using ZenroNor;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace TalveTec {
	class SignatureGraphics : IDisposable {
		private log4net.ILog log;
		double deviceAspect;
		double desiredAspect;
		/// <summary>
		/// Stays 0; only the vertical offset is ever set.
		/// </summary>
		int offsetX;
		int offsetY;
		int deviceHeight;
		int deviceWidth;
		int desiredHeight;
		int desiredWidth;
		float scale;
		bool antialias;
		/// <summary>
		/// The last point drawn, which AddToStroke joins the next one to; null until the first
		/// point.
		/// </summary>
		Coordinate previousCoordinate = null;
		

		Bitmap bitmap;
		Graphics graphics;
		Pen pen;
		internal SignatureGraphics(log4net.ILog log, int desiredWidth, int desiredHeight, int deviceWidth, int deviceHeight, bool antialias) {
			this.log = log;
			this.deviceHeight = deviceHeight;
			this.deviceWidth = deviceWidth;
			this.desiredHeight = desiredHeight;
			this.desiredWidth = desiredWidth;
			this.antialias = antialias;
			log.Info("=>SignatureGraphics()");
			deviceAspect = (double)deviceWidth / deviceHeight;
			desiredAspect = (double)desiredWidth / desiredHeight;
			offsetX = 0;
			offsetY = 0;
			// When the pad is wider in shape than the target, the width fits and the leftover
			// height becomes offsetY. Example: a 240 by 64 pad (3.75) drawn into 400 by 200 (2.0)
			// gives a scale of about 1.667 and an offsetY of 200 - 106.7, truncated to 93.
			if (deviceAspect > desiredAspect) {
				scale = (float)desiredWidth / deviceWidth;
				offsetY = (int)(desiredHeight - (deviceHeight * scale ));
			} else {
				scale = (float)desiredHeight / deviceHeight;
			}
			
			bitmap = new Bitmap(desiredWidth, desiredHeight);
			graphics = System.Drawing.Graphics.FromImage(bitmap);
			graphics.SmoothingMode = antialias ? SmoothingMode.AntiAlias : SmoothingMode.None;
			graphics.Clear(Color.White);
			pen = new Pen(Color.Black, 2f);
		}

		internal void DrawSignatureFromScratch(List<List<Coordinate>> strokes, SerializedRange signatureRange) {
			log.Info("=>DrawSignatureFromScratch()");
			// This replaces the graphics field, which Line and SinglePoint draw through, so the
			// strokes land on the bitmap just cleared here. The replaced one is disposed; the new
			// one stays for later drawing and for Dispose.
			using (var previous = graphics) {
				graphics = System.Drawing.Graphics.FromImage(bitmap);

				graphics.Clear(Color.White);
				using (var bPen = new Pen(Color.Black, 2f)) {
					bPen.LineJoin = LineJoin.Round;
					bPen.SetLineCap(LineCap.Round, LineCap.Round, DashCap.Round);
					graphics.Clear(Color.White);


					// A stroke of two or more points becomes joined line segments, a single point
					// becomes a one-pixel dot, and an empty stroke draws nothing.
					foreach (List<Coordinate> coordinateList in strokes) {
						if (coordinateList.Count > 1){
							for (int j = 1; j < coordinateList.Count; j++) {
								Line(coordinateList[j - 1].GetX(), coordinateList[j - 1].GetY(), coordinateList[j].GetX(), coordinateList[j].GetY(), signatureRange);
							}
						} else if (coordinateList.Count == 1) {
							SinglePoint(coordinateList[0].GetX(), coordinateList[0].GetY(), signatureRange);
						}
					}
				}
			}
			log.Info("=>DrawSignatureFromScratch() -> return");
		}


		private void SinglePoint(int x, int y, SerializedRange signatureRange) {
			log.Debug("=>SinglePoint() x" + x + " y" + y);
			PointF p1 = ScaleCoordinate(x, y, desiredWidth, desiredHeight, offsetX, offsetY, signatureRange);
			graphics.FillRectangle(Brushes.Black, p1.X, p1.Y, 1, 1);
		}
		
		private void Line(int x1, int y1, int x2, int y2, SerializedRange signatureRange) {
			log.Debug("=>Line() p1 x" + x1 + " y" + y1 + " p2 x" + x2 + " y" + y2);

			PointF p1 = ScaleCoordinate(x1, y1, desiredWidth, desiredHeight, offsetX, offsetY, signatureRange);
			PointF p2 = ScaleCoordinate(x2, y2, desiredWidth, desiredHeight, offsetX, offsetY, signatureRange);
			graphics.DrawLine(pen, p1, p2);
		}

		/// <summary>
		/// Starts a stroke without a line from the previous point, as a pen lift needs.
		/// </summary>
		internal void NewStroke(Coordinate coordinate, SerializedRange signatureRange) {
			SinglePoint(coordinate.GetX(), coordinate.GetY(), signatureRange);
			previousCoordinate = coordinate;
		}
		
		internal void AddToStroke(Coordinate coordinate, SerializedRange signatureRange) {
			// A point that arrives before any stroke has begun is treated as a new stroke.
			if (previousCoordinate == null) {
				NewStroke(coordinate, signatureRange);
			} else {
				Line(previousCoordinate.GetX(), previousCoordinate.GetY(), coordinate.GetX(), coordinate.GetY(), signatureRange);
				previousCoordinate = coordinate;
			}
		}

		internal string SigData() {
			return getSigData(bitmap);
		}

		/// <summary>
		/// Encodes the given bitmap, which need not be this instance's, as BMP bytes in base64.
		/// </summary>
		internal String getSigData(Bitmap bitmap) {
			log.Info("=>getSigData()");
			MemoryStream memoryStream = new MemoryStream();
			bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Bmp);
			string result = Convert.ToBase64String(memoryStream.ToArray());
			log.Info("=>getSigData() ret");
			return result;
		}

		/// <summary>
		/// With a range, [XMin, XMax] maps onto [offsetX, width] and [YMin, YMax] onto [offsetY,
		/// height], the part the pad's shape fills. Without one, raw coordinates are taken as
		/// 0..65535. Example: x = 32767 with width 400 and offsetX 0 gives about 200.
		/// </summary>
		private PointF ScaleCoordinate(int x, int y, int width, int height, int offsetX, int offsetY, SerializedRange signatureRange) {
			log.Debug( "=>ScaleCoordinate()");

			PointF point = new PointF();

			if (signatureRange != null) {
				
				// Example: a y range of 0..65535 with height 200 and offsetY 93 puts y = 0 at 93
				// and y = 65535 at 200, so the strokes fill the lower band.
				point.X = ((float)x - signatureRange.XMin) / (signatureRange.XMax - signatureRange.XMin) * (width - offsetX) + offsetX;
				point.Y = ((float)y - signatureRange.YMin) / (signatureRange.YMax - signatureRange.YMin) * (height - offsetY) + offsetY;


			} else {
				point.X = (float)x / 65535 * (width - offsetX) + offsetX;
				point.Y = (float)y / 65535 * (height - offsetY) + offsetY;
			}
			log.Debug("=>ScaleCoordinate() -> return point;");
			return point;
		}

		internal void DrawStringOnGraphics(string annotation, string timestamp) {
			log.Info("=>DrawStringOnGraphics()");

			// The 12-point size grows with the ratio of target width to pad width: 400 over 240
			// gives 20.
			float fontSize = 12 * ((float)desiredWidth / deviceWidth);

			using (var font = new Font("Segoe UI", fontSize, FontStyle.Regular)) {
				using (var black = new SolidBrush(Color.Black)) {
					using (var sf = new StringFormat()) {
						RectangleF rect = new RectangleF(0,0, desiredWidth, desiredHeight);

						sf.Alignment = StringAlignment.Far;
						sf.LineAlignment = StringAlignment.Far;
						// The timestamp goes in the bottom-right corner. The box is then narrowed
						// by its measured width, so the annotation, aligned bottom-left, stops
						// short of it.
						graphics.DrawString(timestamp, font, black, rect, sf);
						SizeF s = graphics.MeasureString(timestamp, font);
						rect.Width -= s.Width;
						
						
						sf.Alignment = StringAlignment.Near;
						graphics.DrawString(annotation, font, black, rect, sf);
					}
				}
			}
			log.Info("=>DrawStringOnGraphics() -> return");
		}

		/// <summary>
		/// Hands out the live drawing object; DrawSignatureFromScratch replaces the graphics, so a
		/// reference taken earlier may already be disposed.
		/// </summary>
		internal Graphics Graphics() {
			return this.graphics;
		}

		internal Bitmap Bitmap() {
			return this.bitmap;
		}

		public void Dispose() {
			graphics.Dispose();
			pen.Dispose();
		}
	}
}
