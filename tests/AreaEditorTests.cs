/*
 * Drives the area editor through its mouse handlers, without real input, and checks the list of
 * area rectangles, which it reads by reflection. Each test shows a new editor, makes a few
 * press-move-release gestures and compares the whole list, in order.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace IRReportTool.Tests
{
    public class AreaEditorTests
    {
        /// <summary>The area editor, driven through the handlers that pictureBox1's mouse events call.</summary>
        private class Editor : Test
        {
            public List<Rectangle> Areas
            {
                // Reads the private field areaRects by name; if that field is renamed, GetField
                // returns null and this getter throws NullReferenceException.
                get { return (List<Rectangle>)typeof(Test).GetField("areaRects", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this); }
            }

            /// <summary>
            /// One gesture: press at from, one move to to, release at to. When from equals to, it
            /// is a click.
            /// </summary>
            public void Drag(MouseButtons button, Point from, Point to)
            {
                OnMouseDown(this, new MouseEventArgs(button, 1, from.X, from.Y, 0));
                OnMouseMove(this, new MouseEventArgs(button, 0, to.X, to.Y, 0));
                OnMouseUp(this, new MouseEventArgs(button, 1, to.X, to.Y, 0));
            }
        }

        [Fact]
        public void AreasAreAddedMovedResizedAndDeleted()
        {
            using (var editor = new Editor())
            {
                editor.Show();
                Point empty = new Point(600, 50);
                editor.Drag(MouseButtons.Left, empty, empty);
                editor.Drag(MouseButtons.Left, empty, new Point(650, 400));
                editor.Drag(MouseButtons.Left, new Point(400, 400), new Point(420, 430));
                // (30, 30) lies in the 10,10,50,50 area that the other test keeps, and the
                // expected list here no longer has it.
                editor.Drag(MouseButtons.Right, new Point(30, 30), new Point(30, 30));

                // The second expected area is 50 by 50 and centred on the end of the second drag:
                // 625 + 25 = 650 and 375 + 25 = 400.
                Assert.Equal(new[] { new Rectangle(100, 100, 320, 330), new Rectangle(625, 375, 50, 50) }, editor.Areas);
            }
        }

        [Fact]
        public void HandleIsTestedBeforeInsideAndRightClickOnEmptySpaceDeletesNothing()
        {
            using (var editor = new Editor())
            {
                editor.Show();
                // Handle 4, the top midpoint of area 2, lies inside the area too.
                editor.Drag(MouseButtons.Left, new Point(250, 100), new Point(250, 80));
                editor.Drag(MouseButtons.Right, new Point(700, 20), new Point(700, 20));

                Assert.Equal(new[] { new Rectangle(10, 10, 50, 50), new Rectangle(100, 80, 300, 320) }, editor.Areas);
            }
        }
    }
}
