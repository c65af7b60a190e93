// Stand-in for PdfiumViewer, which NuGet does not serve: only the members that src/PDF.cs calls.
// The text is read by PdfPig (a served, managed PDF reader) when the document is loaded.
using System;
using System.Collections.Generic;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace PdfiumViewer
{
    public class PdfDocument : IDisposable
    {
        private readonly List<string> pageTexts = new List<string>();

        public int PageCount
        {
            get { return pageTexts.Count; }
        }

        public static PdfDocument Load(string path)
        {
            var document = new PdfDocument();
            using (var pdf = UglyToad.PdfPig.PdfDocument.Open(path))
            {
                foreach (var page in pdf.GetPages())
                {
                    // A page's lines come out on separate lines.
                    string text = ContentOrderTextExtractor.GetText(page);
                    document.pageTexts.Add(text.Replace("\n", Environment.NewLine));
                }
            }
            return document;
        }

        /// <summary>The text of one page, counted from 0.</summary>
        public string GetPdfText(int page)
        {
            return pageTexts[page];
        }

        /// <summary>Nothing to release: Load has already read every page and closed the file.</summary>
        public void Dispose()
        {
        }
    }
}
