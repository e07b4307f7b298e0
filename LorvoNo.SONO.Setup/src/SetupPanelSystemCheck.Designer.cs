using Microsoft.VisualBasic;

using Microsoft.VisualBasic.CompilerServices;
namespace LorvoNo.SONO.Setup
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public class SetupPanelSystemCheck : SetupPanelList
	{
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public SetupPanelSystemCheck()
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
			//'SetupPanelSystemCheck
			Name = "SetupPanelSystemCheck";
			PanelDescription = "The following system requirements must be met in order to continue. If one of the checks fails you will be notified. Please press 'Next' to proceed.";
			PanelTitle = "3. System Check";
			ResumeLayout(false);
		}

		protected override void Init()
		{
			SetupPart part = new AName();
			InitPart(ref part);
			part = new APath();
			InitPart(ref part);
			part = new ADataPath();
			InitPart(ref part);
			part = new ANotesIni();
			InitPart(ref part);
			part = new AServletsProperties();
			InitPart(ref part);
			part = new AHTTP();
			InitPart(ref part);
		}

		public override void PanelRefresh()
		{
			ExecuteParts();
		}
	}
}
