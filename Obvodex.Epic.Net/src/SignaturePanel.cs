using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Obvodex.Epic.Net
{
    /// <summary>
    /// The white panel the dialog shows the signature on. It paints the dialog's strokes and text,
    /// and draws each new line at once as the pad sends it.
    /// </summary>
    internal class SignaturePanel : Panel
    {
        /// <summary>
        /// The dialog whose signature is painted; nothing is painted until it is set.
        /// </summary>
        internal SignatureDialog Dialog { get; set; }

        public SignaturePanel()
        {
            DoubleBuffered = true;
        }

        internal void DrawLine(PointF p1, PointF p2)
        {
            using (var graphics = CreateGraphics())
            using (var pen = new Pen(Color.Black, 2))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                pen.SetLineCap(LineCap.Round, LineCap.Round, DashCap.Round);
                graphics.DrawLine(pen, p1, p2);
            }
        }

        /// <summary>
        /// Paints the panel again from the dialog, which has just dropped its strokes.
        /// </summary>
        internal void Clear()
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Dialog != null)
            {
                Dialog.DrawSignatureOnGraphics(e.Graphics, Width, Height, 0, 0);
                Dialog.DrawStringOnGraphics(e.Graphics, Width, Height);
            }
        }
    }
}
