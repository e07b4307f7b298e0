using Microsoft.VisualBasic;

using Microsoft.VisualBasic.CompilerServices;
namespace LorvoNo.SONO.Setup
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public class SetupPanelFinished : SetupPanel
	{
		// 'Diese Prozedur wird von der Designer-Klasse der Komponente (Komponenten-Designer) 
		// 'für das Singlestep-Debugging verwendet. Die Prozedur kann mit dem Komponenten-Designer 
		// 'verändert werden. Die Verwendung des Code-Editors ist nicht empfehlenswert.
		[global::System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private System.ComponentModel.IContainer components;

		// 'Hinweis: Die folgende Prozedur ist für den Komponenten-Designer erforderlich.
		// 'Sie kann mit dem Komponenten-Designer bearbeitet werden.  
		// 'Bearbeiten Sie die Prozedur nicht mit dem Code-Editor.
		[global::System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			TextBoxXLog = new DevComponents.DotNetBar.Controls.TextBoxX();
			SuspendLayout();
			//'TextBoxXLog
			TextBoxXLog.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			TextBoxXLog.BackColor = System.Drawing.Color.White;
			TextBoxXLog.Border.Class = "TextBoxBorder";
			TextBoxXLog.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			TextBoxXLog.Location = new System.Drawing.Point(3, 105);
			TextBoxXLog.Multiline = true;
			TextBoxXLog.Name = "TextBoxXLog";
			TextBoxXLog.ReadOnly = true;
			TextBoxXLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			TextBoxXLog.Size = new System.Drawing.Size(494, 363);
			TextBoxXLog.TabIndex = 2;
			//'SetupPanelFinished
			Controls.Add(TextBoxXLog);
			Name = "SetupPanelFinished";
			PanelDescription = "The automated Lotus Notes Domino Synchronizer set-up program has finished.";
			PanelTitle = "6. Finished!";
			Controls.SetChildIndex(TextBoxXLog, 0);
			ResumeLayout(false);
		}

		internal virtual DevComponents.DotNetBar.Controls.TextBoxX TextBoxXLog {
			[global::System.Diagnostics.DebuggerNonUserCode()]
			get { return _TextBoxXLog; }
			[global::System.Diagnostics.DebuggerNonUserCode(), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set { _TextBoxXLog = value; }
		}
		public SetupPanelFinished()
		{
			InitializeComponent();

			ButtonXCancel.Text = "Exit";
			ButtonXPrevious.Enabled = false;
		}

		public override void PanelRefresh()
		{
			TextBoxXLog.Text = SetupFormModule._SetupController.SetupLog;
			TextBoxXLog.Select(TextBoxXLog.Text.Length, 0);
			TextBoxXLog.ScrollToCaret();
		}
		public override void PanelCancel()
		{
			SetupFormModule._SetupForm.Close();
		}
		private DevComponents.DotNetBar.Controls.TextBoxX _TextBoxXLog;
	}
}
