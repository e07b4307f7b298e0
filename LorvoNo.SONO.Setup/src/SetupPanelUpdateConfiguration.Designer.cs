using Microsoft.VisualBasic;

using Microsoft.VisualBasic.CompilerServices;
namespace LorvoNo.SONO.Setup
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public class SetupPanelUpdateConfiguration : SetupPanelList
	{
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public SetupPanelUpdateConfiguration()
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupPanelUpdateConfiguration));
			SuspendLayout();
			//'SetupPanelUpdateConfiguration
			Name = "SetupPanelUpdateConfiguration";
			PanelDescription = resources.GetString("$this.PanelDescription");
			PanelTitle = "5. Update Configuration";
			ResumeLayout(false);
		}

		protected override void Init()
		{
			SetupPart part = new CServletAliases();
			InitPart(ref part);
			part = new CServletsStartup();
			InitPart(ref part);
			part = new CExtmgrAddins();
			InitPart(ref part);
			part = new CTaskList();
			InitPart(ref part);
		}
	}
}
