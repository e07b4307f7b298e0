using Microsoft.VisualBasic;

using Microsoft.VisualBasic.CompilerServices;
namespace LorvoNo.SONO.Setup
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public class SetupPanelCopyFiles : SetupPanelList
	{
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public SetupPanelCopyFiles()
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
			SuspendLayout();
			//'SetupPanelCopyFiles
			Name = "SetupPanelCopyFiles";
			PanelDescription = "The required files will be copied to your notes program / data path. Also a backup copy of the configuration files will be performed. Please press 'Next' to proceed.";
			PanelTitle = "4. Copy Files";
			ResumeLayout(false);
		}

		protected override void Init()
		{
			SetupPart part = new BObsavioDll();
			InitPart(ref part);
			part = new BServlets();
			InitPart(ref part);
			part = new BDatabases();
			InitPart(ref part);
			part = new BNotesIni();
			InitPart(ref part);
			part = new BServletsProperties();
			InitPart(ref part);
		}
	}
}
