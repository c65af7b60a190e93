/*
 * Finds images in a PDF by scanning its raw bytes for keywords instead of parsing the object
 * structure, and gets page text through PdfiumViewer. readPdfImage runs two separate scans over a
 * fresh read of the file: one cuts out JPEG (DCTDecode) streams for GDI+ to decode, the other cuts
 * out Flate-compressed image XObjects, inflates them with PdfSharp's filter and rebuilds them as
 * bitmaps. Each scan keeps flags that keywords before "stream" set and object or stream boundaries
 * clear. A stream that fails to decode is retried one byte earlier, then skipped with a console
 * message. The two result lists are merged in the order their streams end in the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Drawing;
using PdfiumViewer;
using PdfSharp.Pdf.Filters;
using System.Runtime.InteropServices;

namespace IRReportTool
{
    /// <summary>
    /// Pairs a decoded bitmap with the byte offset of the "endstream" that closed its data, which
    /// is the only sort key.
    /// </summary>
    class PdfInfo
    {
        public Bitmap bmp;
        public int index;
    }

    class PDF
    {
        public List<Image> readPdfImage(string path)
        {
            List<PdfInfo> bmpListDct;
            List<PdfInfo> bmpListFlate;
            List<Image> imgList = new List<Image>();

            bmpListDct = readPdfDct(path);
            bmpListFlate = readPdfFlate(path);
            List<PdfInfo> bmpList = bmpListDct.Concat(bmpListFlate).ToList();
            // Offsets are non-negative, so the subtraction can't overflow; a Flate image ending at
            // 900 sorts before a JPEG ending at 2000, putting both kinds back in file order.
            bmpList.Sort((a, b) => a.index - b.index);
            for (int i = 0; i < bmpList.Count(); i++)
            {
                imgList.Add(bmpList[i].bmp);
            }
            return imgList;
        }
        /// <summary>
        /// Walks the file one byte at a time as a small state machine: " obj" clears the JPEG flag,
        /// "/DCTDecode" sets it, "stream" records where data starts, and "endstream" cuts out the
        /// bytes between and decodes them while the flag is on.
        /// </summary>
        private List<PdfInfo> readPdfDct(string path)
        {
            List<PdfInfo> bmpList = new List<PdfInfo>();

            byte[] binaryData = File.ReadAllBytes(path);
            int headerCnt = 5;
            string[] headerStr = { "/DCTDecode", " obj", "endobj", "stream", "endstream" };
            byte[][] header = new byte[headerCnt][];
            for (int i = 0; i < headerCnt; i++)
            {
                header[i] = Encoding.ASCII.GetBytes(headerStr[i]);
            }
            // Each keyword gets a window buffer of its own length, refilled at every offset and
            // compared with SequenceEqual.
            byte[][] temp = new byte[headerCnt][];
            for (int i = 0; i < headerCnt; i++)
            {
                temp[i] = new byte[header[i].Length];
            }


            int start = 0;
            int length = 0;
            bool dctDecode = false;

            // The bound keeps a ten-byte window, the longest keyword, inside the array, so the
            // copies below never read past the end.
            for (int i = 0; i < binaryData.Length - headerStr[0].Length; i++)
            {
                for (int j = 0; j < headerCnt; j++)
                {
                    Array.Copy(binaryData, i, temp[j], 0, header[j].Length);
                }

                for (int j = 0; j < headerCnt; j++)
                {
                    if (header[j].SequenceEqual(temp[j]))
                    {
                        if (j == 1)
                        {
                            dctDecode = false;
                        }
                        if (j == 0)
                        {
                            dctDecode = true;
                        }
                        if (j == 3)
                        {
                            // Skips "stream" plus a two-byte CR LF, so a match at 200 gives start
                            // 208. "stream" also matches three bytes into each "endstream", but
                            // that stream is already cut by then and the next real keyword resets
                            // start.
                            start = i + header[j].Length + 2;
                        }
                        if (j == 4)
                        {
                            // Data is taken to end two bytes before "endstream", leaving out its
                            // line break: start 208 with "endstream" at 1000 gives 790 bytes, 208
                            // through 997.
                            length = i - 3 - start + 1;

                            // dctDecode is not cleared here, so a second stream in the same object
                            // also counts as JPEG until the next " obj".
                            if (dctDecode)
                            {
                                try
                                {
                                    // original version
                                    byte[] dct = new byte[length];
                                    Array.Copy(binaryData, start, dct, 0, length);
                                    // The stream stays open: GDI+ reads it for the bitmap's whole life.
                                    MemoryStream memorystream = new MemoryStream(dct);
                                    // Image.FromStream throws on data it cannot decode, under
                                    // Mono too, where new Bitmap(stream) does not; that is
                                    // what sends a one-byte line break to the retry below.
                                    Bitmap bmp = (Bitmap)Image.FromStream(memorystream);
                                    PdfInfo pdfBmp = new PdfInfo();
                                    pdfBmp.bmp = bmp;
                                    pdfBmp.index = i;
                                    bmpList.Add(pdfBmp);
                                }
                                catch
                                {
                                    try
                                    {
                                        // alternative version
                                        byte[] dct = new byte[length + 1];
                                        // Moves the start back one byte for a "stream" keyword
                                        // followed by a single line-break byte; the last byte
                                        // copied stays the same, because length grows by one as
                                        // start drops by one.
                                        Array.Copy(binaryData, start - 1, dct, 0, length + 1);
                                        MemoryStream memorystream = new MemoryStream(dct);
                                        Bitmap bmp = (Bitmap)Image.FromStream(memorystream);
                                        PdfInfo pdfBmp = new PdfInfo();
                                        pdfBmp.bmp = bmp;
                                        pdfBmp.index = i;
                                        bmpList.Add(pdfBmp);
                                    }
                                    catch
                                    {
                                        // The image is left out and the scan carries on.
                                        Console.WriteLine("not supported pdf format");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return bmpList;
        }


        /// <summary>
        /// Same byte walk as readPdfDct, but a stream is decoded only when its object had both
        /// "/FlateDecode" and "/XObject" and a positive Width and Height were parsed before its
        /// "endstream".
        /// </summary>
        private List<PdfInfo> readPdfFlate(string path)
        {
            List<PdfInfo> bmpList = new List<PdfInfo>();

            byte[] binaryData = File.ReadAllBytes(path);
            int headerCnt = 7;
            int terminatorCnt = 2;
            // The first seven keywords are matched at each offset; the last two, "/" and ">", only
            // end a Width or Height value and are compared one byte at a time through c.
            string[] headerStr = { "/FlateDecode", "/XObject", "endobj", "stream", "endstream", "Width ", "Height ", "/", ">" };
            byte[][] header = new byte[headerCnt + terminatorCnt][];

            for (int i = 0; i < headerCnt + terminatorCnt; i++)
            {
                header[i] = Encoding.ASCII.GetBytes(headerStr[i]);
            }
            byte[][] temp = new byte[headerCnt][];
            for (int i = 0; i < headerCnt; i++)
            {
                temp[i] = new byte[header[i].Length];
            }

            byte[] c = new byte[1];

            // w and h hold the last parsed Width and Height and are never reset, so a later object
            // with no Width entry keeps the earlier values.
            int w = 0;
            int h = 0;
            int start = 0;
            int length = 0;

            bool flateXObject = false;
            bool flateDecode = false;

            for (int i = 0; i < binaryData.Length - headerStr[0].Length; i++)
            {
                for (int j = 0; j < headerCnt; j++)
                {
                    Array.Copy(binaryData, i, temp[j], 0, header[j].Length);
                }

                for (int j = 0; j < headerCnt; j++)
                {
                    if (header[j].SequenceEqual(temp[j]))
                    {
                        if (j == 5)
                        {
                            // Collects the bytes after "Width " until a "/" or ">", so "/Width
                            // 640/Height 480" yields "640"; an empty value leaves w unchanged.
                            int k = i;
                            int cnt = 0;
                            byte[] value_byte = new byte[0];
                            while (true)
                            {
                                Array.Copy(binaryData, k + header[j].Length, c, 0, 1);
                                if (header[7].SequenceEqual(c) || header[8].SequenceEqual(c))
                                {
                                    if (value_byte.Length == 0)
                                        break;
                                    w = ParseNumber(value_byte);
                                    break;
                                }
                                cnt++;
                                Array.Resize(ref value_byte, cnt);
                                value_byte[cnt - 1] = c[0];
                                k++;
                            }
                        }
                        if (j == 6)
                        {
                            // Same read as for Width, stopping at "/" or ">" and leaving h
                            // unchanged on an empty value.
                            int k = i;
                            int cnt = 0;
                            byte[] value_byte = new byte[0];
                            while (true)
                            {
                                Array.Copy(binaryData, k + header[j].Length, c, 0, 1);
                                if (header[7].SequenceEqual(c) || header[8].SequenceEqual(c))
                                {
                                    if (value_byte.Length == 0)
                                        break;
                                    h = ParseNumber(value_byte);
                                    break;
                                }
                                cnt++;
                                Array.Resize(ref value_byte, cnt);
                                value_byte[cnt - 1] = c[0];
                                k++;
                            }
                        }


                        if (j == 0)
                        {
                            flateDecode = true;
                        }
                        if (j == 1)
                        {
                            flateXObject = true;
                        }

                        // Clearing both flags at "endobj" keeps a keyword in one object from
                        // applying to a stream in a later one.
                        if (j == 2)
                        {
                            flateDecode = false;
                            flateXObject = false;
                        }

                        if (j == 3)
                        {
                            // Same two-byte line-break skip as the JPEG scan; the catch below
                            // retries one byte earlier.
                            start = i + header[j].Length + 2;
                        }
                        if (j == 4)
                        {
                            length = i - 3 - start + 1;
                            if (flateXObject)
                            {
                                // Flate streams without the XObject keyword, or seen before any
                                // positive size, are passed over.
                                if (flateDecode && w > 0 && h > 0)
                                {
                                    byte[] flate = new byte[length];
                                    Array.Copy(binaryData, start, flate, 0, length);
                                    try
                                    {
                                        // ExportFlateByte throws when the data won't inflate or no
                                        // supported pixel depth fits its length, which sends the
                                        // stream to the retry.
                                        Bitmap bmp = ExportFlateByte(flate, w, h);

                                        PdfInfo pdfBmp = new PdfInfo();
                                        pdfBmp.bmp = bmp;
                                        pdfBmp.index = i;
                                        bmpList.Add(pdfBmp);
                                    }
                                    catch
                                    {
                                        byte[] flate2 = new byte[length + 1];
                                        Array.Copy(binaryData, start - 1, flate2, 0, length + 1);
                                        try
                                        {
                                            Bitmap bmp = ExportFlateByte(flate2, w, h);
                                            PdfInfo pdfBmp = new PdfInfo();
                                            pdfBmp.bmp = bmp;
                                            pdfBmp.index = i;
                                            bmpList.Add(pdfBmp);
                                        }
                                        catch
                                        {
                                            Console.WriteLine("not supported pdf format");
                                        }
                                    }
                                }
                            }

                            // Cleared at every "endstream", whether or not the stream was decoded.
                            flateXObject = false;
                            flateDecode = false;
                        }
                    }
                }
            }
            return bmpList;
        }


        /// <summary>
        /// Inflates the stream, infers bits per pixel from how many bytes came out for the given
        /// size, then copies the pixels row by row into a GDI+ bitmap of the matching format.
        /// </summary>
        private Bitmap ExportFlateByte(byte[] flateData, int width, int height)
        {
            int bitsPerPixel = 1;
            FlateDecode deflateFilter = new FlateDecode();

            byte[] pixelData = deflateFilter.Decode(flateData);

            // Trying 1, then 8 up to 64, this stops where rows of width*bits bits, each padded
            // to a whole byte, fill the decoded length, so a 100 x 50 image with 15000 bytes
            // gives 24. With no match it ends at 65, which the switch rejects.
            while (pixelData.Length != (int)Math.Ceiling(width * bitsPerPixel / 8.0) * height && bitsPerPixel <= 64)
            {
                bitsPerPixel = Math.Max(bitsPerPixel + 1, 8);
            }

            System.Drawing.Imaging.PixelFormat pixelFormat;

            // Depths the loop can stop at that have no case here, such as 12 or 48, also reach
            // default and throw.
            switch (bitsPerPixel)
            {
                case 1:
                    pixelFormat = System.Drawing.Imaging.PixelFormat.Format1bppIndexed;
                    break;
                case 8:
                    // 8 bit gray
                    pixelFormat = System.Drawing.Imaging.PixelFormat.Format8bppIndexed;
                    break;
                case 16:
                    pixelFormat = System.Drawing.Imaging.PixelFormat.Format16bppArgb1555;
                    break;
                case 24:
                    pixelFormat = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
                    break;
                case 32:
                    pixelFormat = System.Drawing.Imaging.PixelFormat.Format32bppArgb;
                    break;
                case 64:
                    pixelFormat = System.Drawing.Imaging.PixelFormat.Format64bppArgb;
                    break;
                default:
                    throw new Exception("Unknown pixel format " + bitsPerPixel);
            }

            // seems when using system drawing bit map images need flipping upside down and byte order reversing.
            // A 1-bit image skips this and the flip: they would reverse whole bytes, not the
            // pixels packed in them.
            if (bitsPerPixel > 1)
                pixelData = pixelData.Reverse().ToArray();

            // Because the buffer was reversed as a whole, an RGB triple now reads B, G, R, the
            // order Format24bppRgb keeps in memory; rows and pixels within rows are reversed too,
            // which the 180-degree rotation before returning undoes.
            var bmp = new Bitmap(width, height, pixelFormat);
            if (bitsPerPixel == 8)
            {
                // 8 bit gray needs a gray ramp in place of the default palette.
                var palette = bmp.Palette;
                for (int i = 0; i < 256; i++)
                {
                    palette.Entries[i] = Color.FromArgb(i, i, i);
                }
                // Palette returns a copy, so the edited ramp only takes effect once it is assigned
                // back.
                bmp.Palette = palette;
            }
            var data = bmp.LockBits(new Rectangle(0, 0, width, height),
                System.Drawing.Imaging.ImageLockMode.WriteOnly, pixelFormat);
            // Source rows are packed with no padding while GDI+ rows are padded to four bytes, so
            // copying goes row by row: width 10 at 24 bits gives 30 source bytes per row against a
            // Stride of 32.
            int stride = (int)Math.Ceiling(width * bitsPerPixel / 8.0);
            for (int i = 0; i < height; i++)
            {
                int sourceStartingIndex = i * stride;
                int destinationStartingIndex = i * data.Stride;

                // Only the packed row bytes are written; the padding bytes at the end of each GDI+
                // row are left as they are.
                Marshal.Copy(pixelData, sourceStartingIndex, data.Scan0 + destinationStartingIndex, stride);
            }

            // The bits must be unlocked before RotateFlip or any other use of the bitmap.
            bmp.UnlockBits(data);

            // flip bitmap
            if (bitsPerPixel > 1)
                bmp.RotateFlip(RotateFlipType.Rotate180FlipNone);
            return bmp;
        }

        /// <summary>
        /// Builds an integer from the digits in the bytes, read from the last one backwards with a
        /// place value that grows by ten; a character that isn't a digit gets -1 from
        /// GetNumericValue and is skipped without moving the place, so "640\n" gives 640 and a span
        /// with no digits gives 0.
        /// </summary>
        private int ParseNumber(byte[] valueBytes)
        {
            int result = 0;
            string value = Encoding.ASCII.GetString(valueBytes);
            int tens = 1;
            for (int i = value.Length - 1; i >= 0; i--)
            {
                int valueInt = (int)char.GetNumericValue(value[i]);
                if (valueInt >= 0)
                {
                    result = result + (valueInt * tens);
                    tens = tens * 10;
                }
            }
            return result;
        }

        /// <summary>
        /// Joins the text of every page with nothing between pages, so a document with no pages
        /// gives an empty string; the using block disposes the Pdfium document even if reading a
        /// page throws.
        /// </summary>
        public string readPdfText(string path)
        {
            string result = "";
            using (var pdfDoc = PdfiumViewer.PdfDocument.Load(path))
            {
                for (int i = 0; i < pdfDoc.PageCount; i++)
                {
                    result = result + pdfDoc.GetPdfText(i);
                }
            }
            return result;
        }
    }
}
