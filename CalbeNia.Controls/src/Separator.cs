/*
 * Paints a filled line across the middle of the control, horizontal or vertical, with a chosen
 * thickness and brush. Each property setter calls Invalidate so the new value is drawn on the next
 * paint.
 */
using System.Windows.Forms;
using System.Drawing;

namespace CalbeNia.Controls
{
    public enum SeparatorOrientation
    {
        Horizontal,
        Vertical,
        /// <summary>The designer's name for the horizontal line.</summary>
        Regular = Horizontal
    }


    public class Separator : Control
    {
        int lineWidth = 1;
        SeparatorOrientation orientation;
        Brush brush;

        public int LineWidth
        {
            get { return lineWidth; }
            set { 
                lineWidth = value;
                this.Invalidate();
                }
        }

        public SeparatorOrientation Orientation
        {
            get { return orientation; }
            set
            {
                orientation = value;
                this.Invalidate();
            }
        }

        public Brush Brush
        {
            get { return brush; }
            set
            {
                brush = value;
                this.Invalidate();
            }
        }
        public Separator()
        {
            // UserPaint makes the control draw itself, so the Paint handler below draws the line.
            this.SetStyle(ControlStyles.UserPaint, true);
            
            Paint += Separator_Paint ;
            Orientation = SeparatorOrientation.Horizontal ;
            // Black is the default colour until a caller sets another brush.
            Brush = new SolidBrush(Color.Black);
        }

        /// <summary>
        /// Any orientation other than Horizontal, including Vertical, takes the else branch.
        /// </summary>
        void Separator_Paint(object sender, PaintEventArgs e)
        {
            if (Orientation == SeparatorOrientation.Horizontal)
            {
                // The line's top edge sits at half the height: in a 20 pixel tall control with
                // LineWidth 3 it fills rows 10 to 12.
                e.Graphics.FillRectangle(brush, new Rectangle(this.Padding.Left,
                    this.Size.Height / 2, this.Size.Width - this.Padding.Right, this.lineWidth));
            }
            else
            {
                // Same layout turned on its side: the left edge is at half the width and the line
                // starts at the top padding.
                e.Graphics.FillRectangle(brush, new Rectangle( this.Size.Width/2,
                  this.Padding.Top, lineWidth, this.Size.Height - this.Padding.Bottom));
            }
        }
    }
}
