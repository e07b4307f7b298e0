// Stand-in for DevComponents DotNetBar: ButtonX, LabelX and the Controls namespace's ReflectionLabel,
// ReflectionImage, CheckBoxX, ListViewEx and TextBoxX over the plain WinForms controls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class ButtonX : Button
    {
        public eButtonColor ColorTable { get; set; }
        public eDotNetBarStyle Style { get; set; }
    }

    public class LabelX : Label
    {
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        // A plain Label wraps when it is not AutoSize; WordWrap is kept for the callers.
        public bool WordWrap { get; set; } = true;
        public StringAlignment TextLineAlignment
        {
            get { return TextAlign == ContentAlignment.TopLeft ? StringAlignment.Near : StringAlignment.Center; }
            set { TextAlign = value == StringAlignment.Near ? ContentAlignment.TopLeft : value == StringAlignment.Far ? ContentAlignment.BottomLeft : ContentAlignment.MiddleLeft; }
        }
    }
}

namespace DevComponents.DotNetBar.Controls
{
    public class ReflectionLabel : LabelX { }

    public class ReflectionImage : PictureBox
    {
        public ReflectionImage() { SizeMode = PictureBoxSizeMode.Zoom; }
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
    }

    // With the RadioButton style a click only checks, and checking unchecks the radio-style siblings.
    public class CheckBoxX : CheckBox
    {
        eCheckBoxStyle checkBoxStyle;
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public eDotNetBarStyle Style { get; set; }
        public eCheckBoxStyle CheckBoxStyle
        {
            get { return checkBoxStyle; }
            set { checkBoxStyle = value; AutoCheck = value != eCheckBoxStyle.RadioButton; }
        }

        protected override void OnClick(EventArgs e)
        {
            if (checkBoxStyle == eCheckBoxStyle.RadioButton) Checked = true;
            base.OnClick(e);
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            if (checkBoxStyle == eCheckBoxStyle.RadioButton && Checked && Parent != null)
                foreach (Control c in Parent.Controls)
                    if (c != this && c is CheckBoxX x && x.checkBoxStyle == eCheckBoxStyle.RadioButton) x.Checked = false;
            base.OnCheckedChanged(e);
        }
    }

    public class ListViewEx : ListView
    {
        public ElementStyle Border { get; } = new ElementStyle();
    }

    public class TextBoxX : TextBox
    {
        public ElementStyle Border { get; } = new ElementStyle();

        // Mono's multiline TextBox takes back its designer height when its handle is created after an
        // anchor layout changed it; passing the height on as specified keeps the layout's height.
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            base.SetBoundsCore(x, y, width, height, Multiline ? specified | BoundsSpecified.Height : specified);
        }
    }
}
