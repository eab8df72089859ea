/*
 * Draws a flat button by hand. The whole control is cleared to the button colour, then a one-pixel
 * border and the centred text are drawn in the text colour. The text colour turns to the pushed
 * colour while the mouse is held down. Each colour setter, mouse down, mouse up and text change
 * calls Invalidate, so the next paint shows the new state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MILENO
{
    public class ColoredButton : Control
    {
        private Color normalBtnColour = Color.Black;
        private Color normalTxtColour = Color.White;
        private Color pushedTxtColour = Color.Gray;
        private bool bPushed = false;

        public Color NormalBtnColour
        {
            get { return normalBtnColour; }
            set { normalBtnColour = value; Invalidate(); }
        }

        public Color NormalTxtColour
        {
            get { return normalTxtColour; }
            set { normalTxtColour = value; Invalidate(); }
        }

        public Color PushedTxtColour
        {
            get { return pushedTxtColour; }
            set { pushedTxtColour = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Color txtColour = bPushed ? pushedTxtColour : normalTxtColour;
            e.Graphics.Clear(normalBtnColour);
            using (Pen pen = new Pen(txtColour))
            using (SolidBrush brush = new SolidBrush(txtColour))
            using (StringFormat format = new StringFormat())
            {
                // Width - 1 and Height - 1 because DrawRectangle covers one pixel more than the
                // width and height it is given; a 40 by 20 control gets a border from 0,0 to
                // 39,19.
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                e.Graphics.DrawString(Text, Font, brush, ClientRectangle, format);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            bPushed = true;
            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            bPushed = false;
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            Invalidate();
            base.OnTextChanged(e);
        }
    }
}
