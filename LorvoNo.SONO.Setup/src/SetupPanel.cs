/*
 * Base page for a multi-step setup wizard, with a title, a word-wrapped description and Cancel,
 * Previous and Next buttons. Each button click calls a virtual hook that subclasses can override.
 * Previous and Next move the shared setup form to the adjacent tab only when their hook returns
 * true. Cancel writes a message to the shared controller's log and jumps to the last tab.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
namespace LorvoNo.SONO.Setup
{
[Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
public class SetupPanel : UserControl
{
public SetupPanel()
{
InitializeComponent();
}
[System.Diagnostics.DebuggerNonUserCode()]
protected override void Dispose(bool disposing)
{
try
{
if (disposing && components != null)
{
components.Dispose();
}
}
finally
{
base.Dispose(disposing);
}
}
private IContainer components;
/// <summary>
/// The labels stretch with the panel's width, and the buttons stay pinned to its bottom edge. The
/// buttons' tab indexes of 100 to 102 place them after content controls that use lower indexes.
/// </summary>
[System.Diagnostics.DebuggerStepThrough()]
private void InitializeComponent()
{
this.ReflectionLabelTitle = new DevComponents.DotNetBar.Controls.ReflectionLabel();
this.LabelXDescription = new DevComponents.DotNetBar.LabelX();
this.ButtonXPrevious = new DevComponents.DotNetBar.ButtonX();
this.ButtonXNext = new DevComponents.DotNetBar.ButtonX();
this.ButtonXCancel = new DevComponents.DotNetBar.ButtonX();
this.SuspendLayout();
//
//ReflectionLabelTitle
//
this.ReflectionLabelTitle.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
this.ReflectionLabelTitle.BackgroundStyle.Class = "";
this.ReflectionLabelTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
this.ReflectionLabelTitle.Font = new Font("Tahoma", 14.25F, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
this.ReflectionLabelTitle.Location = new Point(3, 3);
this.ReflectionLabelTitle.Margin = new Padding(3, 3, 3, 0);
this.ReflectionLabelTitle.Name = "ReflectionLabelTitle";
this.ReflectionLabelTitle.Size = new Size(494, 48);
this.ReflectionLabelTitle.TabIndex = 0;
this.ReflectionLabelTitle.Text = "...";
//
//LabelXDescription
//
this.LabelXDescription.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
this.LabelXDescription.BackgroundStyle.Class = "";
this.LabelXDescription.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
this.LabelXDescription.Location = new Point(3, 51);
this.LabelXDescription.Margin = new Padding(3, 0, 3, 3);
this.LabelXDescription.Name = "LabelXDescription";
this.LabelXDescription.Size = new Size(494, 48);
this.LabelXDescription.TabIndex = 1;
this.LabelXDescription.Text = "...";
this.LabelXDescription.TextLineAlignment = StringAlignment.Near;
this.LabelXDescription.WordWrap = true;
//
//ButtonXPrevious
//
this.ButtonXPrevious.AccessibleRole = AccessibleRole.PushButton;
this.ButtonXPrevious.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
this.ButtonXPrevious.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
this.ButtonXPrevious.Location = new Point(341, 474);
this.ButtonXPrevious.Name = "ButtonXPrevious";
this.ButtonXPrevious.Size = new Size(75, 23);
this.ButtonXPrevious.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
this.ButtonXPrevious.TabIndex = 101;
this.ButtonXPrevious.Text = "< &Previous";
//
//ButtonXNext
//
this.ButtonXNext.AccessibleRole = AccessibleRole.PushButton;
this.ButtonXNext.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
this.ButtonXNext.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
this.ButtonXNext.Location = new Point(422, 474);
this.ButtonXNext.Name = "ButtonXNext";
this.ButtonXNext.Size = new Size(75, 23);
this.ButtonXNext.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
this.ButtonXNext.TabIndex = 102;
this.ButtonXNext.Text = "&Next >";
//
//ButtonXCancel
//
this.ButtonXCancel.AccessibleRole = AccessibleRole.PushButton;
this.ButtonXCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
this.ButtonXCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
this.ButtonXCancel.Location = new Point(3, 474);
this.ButtonXCancel.Name = "ButtonXCancel";
this.ButtonXCancel.Size = new Size(75, 23);
this.ButtonXCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
this.ButtonXCancel.TabIndex = 100;
this.ButtonXCancel.Text = "&Cancel";
//
//SetupPanel
//
this.AutoScaleMode = AutoScaleMode.None;
this.BackColor = Color.Transparent;
this.Controls.Add(this.ButtonXCancel);
this.Controls.Add(this.ButtonXNext);
this.Controls.Add(this.ButtonXPrevious);
this.Controls.Add(this.LabelXDescription);
this.Controls.Add(this.ReflectionLabelTitle);
this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
this.Name = "SetupPanel";
this.Size = new Size(500, 500);
this.ResumeLayout(false);
}
internal virtual ReflectionLabel ReflectionLabelTitle
{
[System.Diagnostics.DebuggerNonUserCode()]
get { return _ReflectionLabelTitle; }
[System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
set { _ReflectionLabelTitle = value; }
}

private ReflectionLabel _ReflectionLabelTitle;
internal virtual LabelX LabelXDescription
{
[System.Diagnostics.DebuggerNonUserCode()]
get { return _LabelXDescription; }
[System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
set { _LabelXDescription = value; }
}

private LabelX _LabelXDescription;
internal virtual ButtonX ButtonXPrevious
{
[System.Diagnostics.DebuggerNonUserCode()]
get { return _ButtonXPrevious; }
[System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
set
{
// Unhooking the old button before storing the new one stops a replaced button from still firing
// this handler. InitializeComponent assigns through this setter, which is how the click gets
// wired.
EventHandler value_Click = ButtonXPrevious_Click;
if (_ButtonXPrevious != null)
{
_ButtonXPrevious.Click -= value_Click;
}
_ButtonXPrevious = value;
if (_ButtonXPrevious != null)
{
_ButtonXPrevious.Click += value_Click;
}
}
}

private ButtonX _ButtonXPrevious;
internal virtual ButtonX ButtonXNext
{
[System.Diagnostics.DebuggerNonUserCode()]
get { return _ButtonXNext; }
[System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
set
{
EventHandler value_Click = ButtonXNext_Click;
if (_ButtonXNext != null)
{
_ButtonXNext.Click -= value_Click;
}
_ButtonXNext = value;
if (_ButtonXNext != null)
{
_ButtonXNext.Click += value_Click;
}
}
}

private ButtonX _ButtonXNext;
internal virtual ButtonX ButtonXCancel
{
[System.Diagnostics.DebuggerNonUserCode()]
get { return _ButtonXCancel; }
[System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
set
{
EventHandler value_Click = ButtonXCancel_Click;
if (_ButtonXCancel != null)
{
_ButtonXCancel.Click -= value_Click;
}
_ButtonXCancel = value;
if (_ButtonXCancel != null)
{
_ButtonXCancel.Click += value_Click;
}
}
}

private ButtonX _ButtonXCancel;
public string PanelTitle {
get { return ReflectionLabelTitle.Text;}

set { ReflectionLabelTitle.Text = value;}

}

public string PanelDescription {
get { return LabelXDescription.Text;}

set { LabelXDescription.Text = value;}

}

/// <summary>
/// Empty in this class, so calling it does nothing unless a subclass overrides it.
/// </summary>
public virtual void PanelRefresh()
{}

private void ButtonXCancel_Click(object sender, EventArgs e)
{
PanelCancel();
}

/// <summary>
/// The base version stores the log message and then sends the form to its last tab rather than
/// closing anything.
/// </summary>
public virtual void PanelCancel()
{
SetupFormModule._SetupController.SetupLog = "Set-up cancelled by user.";
SetupFormModule._SetupForm.LastTab();
}

private void ButtonXPrevious_Click(object sender, EventArgs e)
{
if (PanelPrevious()) {
SetupFormModule._SetupForm.PrevTab();
}
}

/// <summary>
/// An override that returns false keeps the wizard on the current tab. This default always allows
/// the move.
/// </summary>
public virtual bool PanelPrevious()
{
return true;
}

private void ButtonXNext_Click(object sender, EventArgs e)
{
if (PanelNext()) {
SetupFormModule._SetupForm.NextTab();
}
}

/// <summary>
/// Same rule as PanelPrevious: returning false stops NextTab from being called.
/// </summary>
public virtual bool PanelNext()
{
return true;
}
}
}
