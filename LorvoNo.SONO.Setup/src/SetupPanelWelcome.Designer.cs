using Microsoft.VisualBasic;

using Microsoft.VisualBasic.CompilerServices;
namespace LorvoNo.SONO.Setup
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public class SetupPanelWelcome : SetupPanel
	{
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public SetupPanelWelcome()
		{
			InitializeComponent();
		}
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupPanelWelcome));
			ReflectionImageNotes = new DevComponents.DotNetBar.Controls.ReflectionImage();
			ReflectionImageLorvoNo = new DevComponents.DotNetBar.Controls.ReflectionImage();
			SuspendLayout();
			//'ReflectionImageNotes
			ReflectionImageNotes.BackgroundStyle.Class = "";
			ReflectionImageNotes.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			ReflectionImageNotes.BackgroundStyle.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
			ReflectionImageNotes.Image = My.Resources.Resources.Notes;
			ReflectionImageNotes.Location = new System.Drawing.Point(20, 122);
			ReflectionImageNotes.Margin = new System.Windows.Forms.Padding(20, 20, 3, 3);
			ReflectionImageNotes.Name = "ReflectionImageNotes";
			ReflectionImageNotes.Size = new System.Drawing.Size(200, 200);
			ReflectionImageNotes.TabIndex = 2;
			//'ReflectionImageLorvoNo
			ReflectionImageLorvoNo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			ReflectionImageLorvoNo.BackgroundStyle.Class = "";
			ReflectionImageLorvoNo.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			ReflectionImageLorvoNo.BackgroundStyle.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
			ReflectionImageLorvoNo.Image = My.Resources.Resources.LorvoNo;
			ReflectionImageLorvoNo.Location = new System.Drawing.Point(280, 122);
			ReflectionImageLorvoNo.Margin = new System.Windows.Forms.Padding(3, 20, 20, 3);
			ReflectionImageLorvoNo.Name = "ReflectionImageLorvoNo";
			ReflectionImageLorvoNo.Size = new System.Drawing.Size(200, 200);
			ReflectionImageLorvoNo.TabIndex = 103;
			//'SetupPanelWelcome
			Controls.Add(ReflectionImageLorvoNo);
			Controls.Add(ReflectionImageNotes);
			Name = "SetupPanelWelcome";
			PanelDescription = resources.GetString("$this.PanelDescription");
			PanelTitle = "1. Welcome";
			Controls.SetChildIndex(ReflectionImageNotes, 0);
			Controls.SetChildIndex(ReflectionImageLorvoNo, 0);
			ResumeLayout(false);
		}

		internal virtual DevComponents.DotNetBar.Controls.ReflectionImage ReflectionImageNotes {
			[global::System.Diagnostics.DebuggerNonUserCode()]
			get { return _ReflectionImageNotes; }
			[global::System.Diagnostics.DebuggerNonUserCode(), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set { _ReflectionImageNotes = value; }
		}
		internal virtual DevComponents.DotNetBar.Controls.ReflectionImage ReflectionImageLorvoNo {
			[global::System.Diagnostics.DebuggerNonUserCode()]
			get { return _ReflectionImageLorvoNo; }
			[global::System.Diagnostics.DebuggerNonUserCode(), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set { _ReflectionImageLorvoNo = value; }
		}
		private DevComponents.DotNetBar.Controls.ReflectionImage _ReflectionImageNotes;
		private DevComponents.DotNetBar.Controls.ReflectionImage _ReflectionImageLorvoNo;
	}
}
