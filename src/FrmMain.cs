using System;
using System.Drawing;
using System.Windows.Forms;

namespace IRReportTool
{
    public partial class FrmMain : Form
    {
        public FrmMain()
        {
            this.InitializeComponent();
        }

        private void buttonOpen_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                ShowPdf(openFileDialog1.FileName);
            }
        }

        /// <summary>
        /// Replaces what an earlier file showed: every image of the PDF in file order, each in its
        /// own PictureBox, and the PDF's text.
        /// </summary>
        internal void ShowPdf(string path)
        {
            PDF pdf = new PDF();
            flowLayoutPanel1.Controls.Clear();
            foreach (Image img in pdf.readPdfImage(path))
            {
                PictureBox pictureBox = new PictureBox();
                pictureBox.Size = img.Size;
                // A 32 bpp copy: Mono's PictureBox leaves some 24 bpp bitmaps blank.
                pictureBox.Image = new Bitmap(img);
                flowLayoutPanel1.Controls.Add(pictureBox);
            }
            textBox1.Text = pdf.readPdfText(path);
        }

        private void buttonTest_Click(object sender, EventArgs e)
        {
            new Test().Show();
        }
    }
}
