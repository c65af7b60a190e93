/*
 * Lets the user place, move, resize and delete rectangles on a picture box with the mouse. The
 * rectangles live in areaRects; OnPaint draws each one with its 1-based index and eight handle
 * squares, while the mouse handlers edit the list and also render a bitmap into the picture box's
 * Image, which the Paint handler then draws over. A left press picks a handle to resize, or else a
 * rectangle body to move, or else adds a new 50x50 rectangle; a right press removes the rectangle
 * under the cursor. OnMouseDown records the target index, a snapshot of the rectangle and an
 * anchor point, OnMouseMove recomputes from that snapshot, and only OnMouseUp clears that state
 * again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace IRReportTool
{
    public partial class Test : Form
    {
        /// <summary>
        /// Records a rectangle together with a color and a type string; OnMouseDown fills one in
        /// when a new rectangle is added by a left click on empty space.
        /// </summary>
        class DrawObject
        {
            public Rectangle rect { get; set; }

            public string color { get; set; }

            public string type { get; set; }
        }

        /// <summary>
        /// List order sets both the label drawn in each rectangle (index + 1) and the hit-test
        /// priority (lowest index first), so a removal renumbers every later rectangle.
        /// </summary>
        private List<Rectangle> areaRects = new List<Rectangle>();

        /// <summary>
        /// Set by OnMouseDown for a resize, a move or a right-click delete respectively, and all
        /// cleared in OnMouseUp.
        /// </summary>
        bool SizeChangeFlag = false;
        bool ObjectMoveFlag = false;
        bool ObjectDelFlag = false;

        /// <summary>
        /// Index into areaRects of the rectangle being edited, or -1 when none; OnMouseDown relies
        /// on it being -1 at the start of a press.
        /// </summary>
        int idx = -1;

        /// <summary>
        /// Snapshot of the target rectangle at press time; every move event rebuilds the rectangle
        /// from it, so offsets never accumulate.
        /// </summary>
        Rectangle oldRect;

        private List<DrawObject> drawObj = new List<DrawObject>();
        /// <summary>
        /// Handle number 1 to 8 being dragged, or 0 when not resizing; it uses the same numbering
        /// as GetHandlePoint.
        /// </summary>
        private int dragHandle = 0;
        /// <summary>
        /// Anchor for the drag: the handle's own point when resizing, or the press location when
        /// moving.
        /// </summary>
        private Point dragPoint = new Point();

        public Test()
        {
            // Must run first, because it creates pictureBox1 and connects the mouse and paint
            // handlers used below.
            this.InitializeComponent();

            this.DoubleBuffered = true;
        }

        /// <summary>
        /// Seeds two rectangles, which OnPaint labels 1 and 2.
        /// </summary>
        private void Test_Load(object sender, EventArgs e)
        {
            areaRects.Add(new Rectangle(10, 10, 50, 50));
            areaRects.Add(new Rectangle(100, 100, 300, 300));
        }

        /// <summary>
        /// Maps a handle number to a point on the rectangle's edge: 1 to 3 run down the left side,
        /// 4 and 5 are top and bottom centre, 6 to 8 run down the right side; any other value gives
        /// (0,0).
        /// </summary>
        private Point GetHandlePoint(int value, Rectangle rect)
        {
            Point point = new Point();

            if (value == 1) point = new Point(rect.Left, rect.Top);                 // 左上
            else if (value == 2) point = new Point(rect.Left, rect.Top + rect.Height / 2);   // 左中
            else if (value == 3) point = new Point(rect.Left, rect.Bottom);            // 左下
            else if (value == 4) point = new Point(rect.Left + rect.Width / 2, rect.Top);    // 中上
            else if (value == 5) point = new Point(rect.Left + rect.Width / 2, rect.Bottom); // 中下
            else if (value == 6) point = new Point(rect.Right, rect.Top);           // 右上
            else if (value == 7) point = new Point(rect.Right, rect.Top + rect.Height / 2);  // 右中
            else if (value == 8) point = new Point(rect.Right, rect.Bottom);           // 右下

            return point;
        }

        /// <summary>
        /// Builds a 7x7 hit and draw square centred on the handle point; for a handle at (100,100)
        /// it spans 97 to 103 on both axes.
        /// </summary>
        private Rectangle GetHandleRect(int value, Rectangle rect)
        {
            var point = GetHandlePoint(value, rect);
            point.Offset(-3, -3);
            return new Rectangle(point, new Size(7, 7));
        }

        protected void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Every handle number is tested against every rectangle; break leaves only the
                // inner loop, so a later number overwrites an earlier hit and the highest-numbered
                // handle under the cursor wins, on the lowest-index rectangle for that number.
                for (int i = 1; i < 9; i++)
                {
                    for (int j = 0; j < areaRects.Count; j++)
                    {
                        if (GetHandleRect(i, areaRects[j]).Contains(e.Location))
                        {
                            SizeChangeFlag = true;
                            idx = j;
                            Console.WriteLine(i);
                            dragHandle = i;
                            oldRect = areaRects[idx];
                            dragPoint = GetHandlePoint(i, areaRects[idx]);
                            break;
                        }
                    }
                }

                // Reaching here with idx still -1 means no handle was hit, so the body of a
                // rectangle is tried next.
                if (idx == -1 && dragHandle == 0)
                {
                    for (int j = 0; j < areaRects.Count; j++)
                    {
                        if (areaRects[j].Contains(e.Location))
                        {
                            Console.WriteLine("Left Inner");
                            idx = j;
                            ObjectMoveFlag = true;
                            oldRect = areaRects[idx];
                            dragPoint = e.Location;
                            break;
                        }
                    }
                }

                // Neither a handle nor a body was hit, so a new rectangle centred on the click is
                // created.
                if (idx == -1)
                {
                    Console.WriteLine("Left Outer");
                    areaRects.Add(new Rectangle(e.Location.X - 25, e.Location.Y - 25, 50, 50));

                    // add
                    var add = new DrawObject();
                    add.rect = new Rectangle(e.Location.X - 25, e.Location.Y - 25, 50, 50);
                    add.color = "red";
                    add.type = "cir";
                    drawObj.Add(add);

                    // 再描画
                    Bitmap buffer = new Bitmap(pictureBox1.Width, pictureBox1.Height);
                    using (Graphics g = Graphics.FromImage(buffer))
                    {
                        g.DrawRectangle(Pens.Red, new Rectangle(e.Location.X - 25, e.Location.Y - 25, 50, 50));
                    }
                    // The new bitmap is assigned before the previous one is disposed, so the
                    // picture box never holds a disposed image.
                    Image old = pictureBox1.Image;
                    pictureBox1.Image = buffer;
                    old?.Dispose();

                    pictureBox1.Invalidate();

                    // メモリ解放
                    GC.Collect();

                    return;
                }
            }

            // Removes the first rectangle containing the click; the redraw of what remains is left
            // to OnMouseUp via ObjectDelFlag.
            if (e.Button == MouseButtons.Right)
            {
                for (int j = 0; j < areaRects.Count; j++)
                {
                    if (areaRects[j].Contains(e.Location))
                    {
                        Console.WriteLine("Right Inner");
                        ObjectDelFlag = true;
                        areaRects.RemoveAt(j);
                        return;
                    }
                }
            }

        }

        /// <summary>
        /// Does nothing unless a press set a flag. For a move the rectangle is oldRect shifted by
        /// the cursor's offset from dragPoint: with oldRect (10,10,50,50), dragPoint (30,30) and
        /// the cursor at (45,20), it becomes (25,0,50,50).
        /// </summary>
        protected void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (SizeChangeFlag)
            {
                // dx and dy are positive when the cursor is left of or above the anchor; edges on
                // the handle's side follow the cursor while the opposite edges stay fixed.
                if (dragHandle == 1)
                {
                    var dx = dragPoint.X - e.Location.X;
                    var dy = dragPoint.Y - e.Location.Y;

                    // With oldRect (100,100,300,300), anchor (100,100) and the cursor at (90,95):
                    // dx 10, dy 5, giving (90,95,310,305).
                    areaRects[idx] = new Rectangle(oldRect.Left - dx, oldRect.Top - dy, oldRect.Width + dx, oldRect.Height + dy);
                }
                else if(dragHandle == 2)
                {
                    var dx = dragPoint.X - e.Location.X;

                    // oldRect.Right - oldRect.Width equals the old left edge, so only the left
                    // edge moves.
                    areaRects[idx] = new Rectangle(oldRect.Right - oldRect.Width - dx, oldRect.Top, oldRect.Width + dx, oldRect.Height);
                }
                else if (dragHandle == 3)
                {
                    var dx = dragPoint.X - e.Location.X;
                    var dy = dragPoint.Y - e.Location.Y;

                    // Bottom-left handle: the left edge moves by dx and the height shrinks by dy,
                    // so the bottom edge tracks the cursor.
                    areaRects[idx] = new Rectangle(oldRect.Left - dx, oldRect.Top, oldRect.Width + dx, oldRect.Height - dy);
                }
                else if(dragHandle == 4)
                {
                    var dy = dragPoint.Y - e.Location.Y;

                    areaRects[idx] = new Rectangle(oldRect.Left, oldRect.Bottom - oldRect.Height - dy, oldRect.Width, oldRect.Height + dy);
                }
                else if (dragHandle == 5)
                {
                    var dy = dragPoint.Y - e.Location.Y;

                    areaRects[idx] = new Rectangle(oldRect.Left, oldRect.Top, oldRect.Width, oldRect.Height - dy);
                }
                else if (dragHandle == 6)
                {
                    var dx = dragPoint.X - e.Location.X;
                    var dy = dragPoint.Y - e.Location.Y;

                    areaRects[idx] = new Rectangle(oldRect.Left, oldRect.Bottom - oldRect.Height - dy, oldRect.Width - dx, oldRect.Height + dy);
                }
                else if(dragHandle == 7)
                {
                    var dx = dragPoint.X - e.Location.X;

                    areaRects[idx] = new Rectangle(oldRect.Left, oldRect.Top, oldRect.Width - dx, oldRect.Height);
                }
                else if (dragHandle == 8)
                {
                    var dx = dragPoint.X - e.Location.X;
                    var dy = dragPoint.Y - e.Location.Y;

                    // With anchor (400,400) and the cursor at (410,420): dx -10, dy -20, so width
                    // and height grow by 10 and 20.
                    areaRects[idx] = new Rectangle(oldRect.Left, oldRect.Top, oldRect.Width - dx, oldRect.Height - dy);
                }

                // dragHandle is 1 to 8 whenever SizeChangeFlag is set, so this redraw follows each
                // resize step.
                if (dragHandle > 0)
                {
                    // Only the rectangle being edited and its label go into the bitmap; OnPaint
                    // still draws all rectangles over it.
                    Bitmap buffer = new Bitmap(pictureBox1.Width, pictureBox1.Height);
                    using (Graphics g = Graphics.FromImage(buffer))
                    {
                        g.DrawRectangle(Pens.Red, areaRects[idx]);
                        Font f = new Font("ＭＳ ゴシック", 12);
                        g.DrawString((idx + 1).ToString(), f, Brushes.Black, areaRects[idx]);
                        f.Dispose();
                    }
                    Image old = pictureBox1.Image;
                    pictureBox1.Image = buffer;
                    old?.Dispose();

                    pictureBox1.Invalidate(); // 再描画

                    // メモリ解放
                    GC.Collect();

                    return;
                }
            }
            else if(ObjectMoveFlag)
            {
                // 長方形のドラッグ中
                areaRects[idx] = new Rectangle(oldRect.X + e.Location.X - dragPoint.X, oldRect.Y + e.Location.Y - dragPoint.Y, oldRect.Width, oldRect.Height);

                Bitmap buffer = new Bitmap(pictureBox1.Width, pictureBox1.Height);
                using (Graphics g = Graphics.FromImage(buffer))
                {
                    g.DrawRectangle(Pens.Red, areaRects[idx]);
                    Font f = new Font("ＭＳ ゴシック", 12);
                    g.DrawString((idx + 1).ToString(), f, Brushes.Black, areaRects[idx]);
                    f.Dispose();
                }
                Image old = pictureBox1.Image;
                pictureBox1.Image = buffer;
                old?.Dispose();

                pictureBox1.Invalidate(); // 再描画

                // メモリ解放
                GC.Collect();
            }
        }

        protected void OnMouseUp(object sender, MouseEventArgs e)
        {
            // After a move, renders the final position into the bitmap; after a resize the bitmap
            // keeps the frame from the last move event.
            if(ObjectMoveFlag)
            {
                Bitmap buffer = new Bitmap(pictureBox1.Width, pictureBox1.Height);
                using (Graphics g = Graphics.FromImage(buffer))
                {
                    g.DrawRectangle(Pens.Red, areaRects[idx]);
                    Font f = new Font("ＭＳ ゴシック", 12);
                    g.DrawString((idx+1).ToString(), f, Brushes.Black, areaRects[idx]);
                    f.Dispose();
                }
                Image old = pictureBox1.Image;
                pictureBox1.Image = buffer;
                old?.Dispose();

                pictureBox1.Invalidate(); // 再描画

                // メモリ解放
                GC.Collect();
            }
            else if(ObjectDelFlag)
            {
                // After a deletion, renders every remaining rectangle with its new label and
                // handles.
                Bitmap buffer = new Bitmap(pictureBox1.Width, pictureBox1.Height);
                using (Graphics g = Graphics.FromImage(buffer))
                {
                    for(int i = 0; i < areaRects.Count; i++)
                    {
                        g.DrawRectangle(Pens.Red, areaRects[i]);
                        Font f = new Font("ＭＳ ゴシック", 12);
                        g.DrawString((i + 1).ToString(), f, Brushes.Black, areaRects[i]);
                        f.Dispose();

                        for(int j = 1; j < 9; j++)
                        {
                            g.FillRectangle(Brushes.DarkRed, GetHandleRect(j, areaRects[i]));
                        }
                    }
                }
                Image old = pictureBox1.Image;
                pictureBox1.Image = buffer;
                old?.Dispose();

                pictureBox1.Invalidate(); // 再描画

                // メモリ解放
                GC.Collect();
            }

            // Resetting idx to -1 and dragHandle to 0 is what lets the next OnMouseDown start its
            // hit tests afresh.
            dragHandle = 0;
            idx = -1;

            SizeChangeFlag = false;
            ObjectMoveFlag = false;
            ObjectDelFlag = false;
        }

        /// <summary>
        /// Runs on each Invalidate and draws over the picture box's Image, giving each rectangle
        /// its outline, index label and all eight handle squares.
        /// </summary>
        protected void OnPaint(object sender, PaintEventArgs e)
        {
            for (int i = 0; i < areaRects.Count; i++)
            {
                // 標準のpaint処理では、各オブジェクトにハンドルを表示する
                e.Graphics.DrawRectangle(Pens.Red, areaRects[i]);
                Font f = new Font("ＭＳ ゴシック", 12);
                e.Graphics.DrawString((i+1).ToString(), f, Brushes.Black, areaRects[i]);
                f.Dispose();

                for(int j = 1; j < 9; j++)
                {
                    e.Graphics.FillRectangle(Brushes.DarkRed, GetHandleRect(j, areaRects[i]));
                }
            }
        }
    }
}
