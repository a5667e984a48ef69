using System;
using System.Text;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;

namespace ZenroNor
{
    /// <summary>
    /// A graphic resource that keeps both the decoded Image and its byte form.
    /// </summary>
    public class ResourceGraphic : Resource
    {
        private Image graphic;
        private byte[] data;

        public ResourceGraphic()
        {
        }

        /// <summary>
        /// The image is decoded from the bytes first, so bad data throws before any field is set. A
        /// null array throws as well. The image reads from its stream for as long as it lives, so
        /// the stream is left open with it.
        /// </summary>
        public ResourceGraphic(int resourceNumber, byte[] data)
            : base(resourceNumber)
        {
            this.graphic = Image.FromStream(new MemoryStream(data, 0, data.Length));
            this.data = data;
        }

        /// <summary>
        /// Stores the bytes in BMP form whatever the source image format is, so GetData then
        /// returns BMP bytes.
        /// </summary>
        public ResourceGraphic(int resourceNumber, Image graphic) 
            : base(resourceNumber)
        {
            this.graphic = graphic;

            using(MemoryStream ms = new MemoryStream())
            {
                graphic.Save(ms, ImageFormat.Bmp);
                this.data = ms.ToArray();
            }
        }

        public override String ToString()
        {
            String baseString = base.ToString();

            StringBuilder sb = new StringBuilder();
            sb.Append(baseString);
            sb.Append("         Graphic: \n");
            sb.Append("           graphic: ").Append(data).Append("\n");

            return sb.ToString();
        }

        public Image GetGraphic()
        {
            return graphic;
        }

        /// <summary>
        /// Re-encodes the image as BMP so that data stays in step with graphic.
        /// </summary>
        public void SetGraphic(Image graphic)
        {
            this.graphic = graphic;

            using(MemoryStream ms = new MemoryStream())
            {
                graphic.Save(ms, ImageFormat.Bmp);
                data = ms.ToArray();
            }
        }

        public byte[] GetData()
        {
            return data;
        }

        /// <summary>
        /// data is assigned before decoding, so if decoding throws, data and graphic no longer
        /// describe the same image. As in the constructor, the image keeps its stream open.
        /// </summary>
        public void SetData(byte[] data)
        {
            this.data = data;

            this.graphic = Image.FromStream(new MemoryStream(data, 0, data.Length));
        }
    }
}
