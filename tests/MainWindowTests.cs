/*
 * Checks the main window end to end: opening the area editor, and showing a PDF's images and text.
 * WritePdf builds a small two-page PDF byte by byte, with a cross-reference table of exact
 * offsets, and writes it to a temporary file. The tests pass that file to FrmMain.ShowPdf and read
 * the results back through controls found by name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PdfSharp.Pdf.Filters;
using Xunit;

// Windows Forms and GDI+ under Mono crash when two tests draw at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IRReportTool.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void StartOpensMainWindowWhoseButtonOpensTheAreaEditor()
        {
            using (var main = new FrmMain())
            {
                // Button.PerformClick raises Click only when the button can be selected, and that
                // needs the form to be shown.
                main.Show();
                ((Button)main.Controls.Find("buttonTest", true).Single()).PerformClick();

                // Single fails unless exactly one editor form is open. Closing it keeps it from
                // staying open into later tests.
                Test editor = Application.OpenForms.OfType<Test>().Single();
                editor.Close();
            }
        }

        [Fact]
        public void ImagesOfThePdfAreShownInFileOrder()
        {
            string path = WritePdf();
            using (var main = new FrmMain())
            {
                main.ShowPdf(path);
                // Showing the same file twice must leave four pictures, not eight: five image
                // streams are written and one is skipped.
                main.ShowPdf(path);

                // The stream that is not a JPEG is skipped; opening the file again replaces the images.
                var images = main.Controls.Find("flowLayoutPanel1", true).Single().Controls
                    .Cast<PictureBox>().Select(p => (Bitmap)p.Image).ToList();
                Assert.Equal(4, images.Count);
                Assert.Equal(new Size(64, 48), images[0].Size);
                Color jpeg = images[0].GetPixel(32, 24);
                // JPEG is lossy, so each channel of the fill colour (200, 40, 90) may differ by
                // less than 10.
                Assert.True(Math.Abs(jpeg.R - 200) < 10 && Math.Abs(jpeg.G - 40) < 10 && Math.Abs(jpeg.B - 90) < 10, jpeg.ToString());

                Assert.Equal(new Size(101, 50), images[1].Size);
                // By the formula (2x, 5y, 128), the far corners (100, 0) and (0, 49) are (200, 0,
                // 128) and (0, 245, 128).
                Assert.Equal(Color.FromArgb(200, 0, 128).ToArgb(), images[1].GetPixel(100, 0).ToArgb());
                Assert.Equal(Color.FromArgb(0, 245, 128).ToArgb(), images[1].GetPixel(0, 49).ToArgb());

                // 8-bit gray, then 1-bit: white at x == y and at x == 9.
                Assert.Equal(Color.FromArgb(53, 53, 53).ToArgb(), images[2].GetPixel(5, 3).ToArgb());
                Assert.Equal(new[] { Color.White, Color.Black, Color.White, Color.Black }.Select(c => c.ToArgb()),
                    new[] { images[3].GetPixel(1, 1), images[3].GetPixel(1, 0), images[3].GetPixel(9, 2), images[3].GetPixel(8, 3) }.Select(c => c.ToArgb()));
            }
        }

        [Fact]
        public void TextOfAllPagesIsShownPageOneFirst()
        {
            using (var main = new FrmMain())
            {
                main.ShowPdf(WritePdf());

                // The two pages' texts follow each other with nothing between them.
                Assert.Equal("Page onePage two", main.Controls.Find("textBox1", true).Single().Text);
            }
        }

        /// <summary>
        /// A two-page PDF with a text line on each page, then a JPEG image (with one-byte line
        /// breaks around its data), a /DCTDecode stream that is not a JPEG, a 101x50 Flate RGB
        /// image whose pixel (x, y) is (2x, 5y, 128), a 20x10 8-bit gray one of gray 10x + y and a
        /// 10x4 1-bit one.
        /// </summary>
        private static string WritePdf()
        {
            byte[] jpeg;
            using (var bmp = new Bitmap(64, 48))
            using (var stream = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.FromArgb(200, 40, 90));
                }
                bmp.Save(stream, ImageFormat.Jpeg);
                jpeg = stream.ToArray();
            }
            var rgb = new List<byte>();
            // Row by row, three bytes per pixel: 101 x 50 x 3 = 15150 bytes. The largest values, 2
            // x 100 = 200 and 5 x 49 = 245, fit in a byte.
            for (int y = 0; y < 50; y++)
            {
                for (int x = 0; x < 101; x++)
                {
                    rgb.AddRange(new byte[] { (byte)(2 * x), (byte)(5 * y), 128 });
                }
            }
            var gray = new List<byte>();
            for (int y = 0; y < 10; y++)
            {
                for (int x = 0; x < 20; x++)
                {
                    // Gray at (x, y) is 10x + y, so (5, 3) reads 53 and the largest, at (19, 9),
                    // is 199.
                    gray.Add((byte)(10 * x + y));
                }
            }
            // Each 10-pixel row of the 1-bit image takes two bytes, padded to a byte boundary. Row
            // y sets bit x = y in the first byte (0x80 >> y) and 0x40 in the second byte, which is
            // x = 9.
            byte[] bits = { 0x80, 0x40, 0x40, 0x40, 0x20, 0x40, 0x10, 0x40 };
            // The template leaves the dictionary open; Stream appends /Length and the closing >>.
            const string image = "<</Type/XObject/Subtype/Image/Width {0}/Height {1}/ColorSpace/DeviceRGB/BitsPerComponent 8/Filter/{2}";
            // List index i becomes object i + 1, so references such as 2 0 R and 5 0 R depend on
            // this order. No page refers to objects 8 to 12.
            var objects = new List<byte[]>
            {
                Ascii("<</Type/Catalog/Pages 2 0 R>>"),
                Ascii("<</Type/Pages/Kids[3 0 R 4 0 R]/Count 2>>"),
                Ascii("<</Type/Page/Parent 2 0 R/MediaBox[0 0 300 300]/Resources<</Font<</F1 5 0 R>>>>/Contents 6 0 R>>"),
                Ascii("<</Type/Page/Parent 2 0 R/MediaBox[0 0 300 300]/Resources<</Font<</F1 5 0 R>>>>/Contents 7 0 R>>"),
                Ascii("<</Type/Font/Subtype/Type1/BaseFont/Helvetica>>"),
                Stream("<<", Ascii("BT /F1 12 Tf 20 200 Td (Page one) Tj ET")),
                Stream("<<", Ascii("BT /F1 12 Tf 20 200 Td (Page two) Tj ET")),
                Stream(string.Format(image, 64, 48, "DCTDecode"), jpeg, "\n"),
                Stream(string.Format(image, 64, 48, "DCTDecode"), Ascii("no JPEG here")),
                Stream(string.Format(image, 101, 50, "FlateDecode"), new FlateDecode().Encode(rgb.ToArray())),
                Stream(string.Format(image, 20, 10, "FlateDecode").Replace("RGB", "Gray"), new FlateDecode().Encode(gray.ToArray())),
                Stream(string.Format(image, 10, 4, "FlateDecode").Replace("RGB", "Gray").Replace("Component 8", "Component 1"), new FlateDecode().Encode(bits)),
            };

            var pdf = new MemoryStream();
            pdf.Write(Ascii("%PDF-1.4\n"), 0, 9);
            var offsets = new List<long>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Position);
                byte[] obj = objects[i];
                byte[] text = Ascii((i + 1) + " 0 obj\n").Concat(obj).Concat(Ascii("\nendobj\n")).ToArray();
                pdf.Write(text, 0, text.Length);
            }
            // Every entry is 20 bytes: a ten-digit offset, a five-digit generation, the type and a
            // two-byte end of line. Entry 0 heads the free list, so Size is 12 objects + 1 = 13.
            var xref = new StringBuilder("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
            offsets.ForEach(o => xref.Append(o.ToString("D10") + " 00000 n \n"));
            // startxref is the offset of the xref keyword, which is the stream position right
            // after the last object.
            xref.Append("trailer\n<</Size " + (objects.Count + 1) + "/Root 1 0 R>>\nstartxref\n" + pdf.Position + "\n%%EOF\n");
            byte[] tail = Ascii(xref.ToString());
            pdf.Write(tail, 0, tail.Length);

            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, pdf.ToArray());
            return path;
        }

        private static byte[] Stream(string dictionary, byte[] data, string lineBreak = "\r\n")
        {
            // Length counts only the data, not the line breaks around it. The JPEG stream passes a
            // one-byte \n break instead of the default \r\n.
            return Ascii(dictionary + "/Length " + data.Length + ">>\nstream" + lineBreak).Concat(data).Concat(Ascii(lineBreak + "endstream")).ToArray();
        }

        private static byte[] Ascii(string text)
        {
            return Encoding.ASCII.GetBytes(text);
        }
    }
}
