using Microsoft.VisualBasic;

using Microsoft.VisualBasic.CompilerServices;
namespace LorvoNo.SONO.Setup
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public class SetupPanelDeployAs64Bit : SetupPanel
	{
		[global::System.Diagnostics.DebuggerNonUserCode()]
		public SetupPanelDeployAs64Bit()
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
			CheckBoxX32Bit = new DevComponents.DotNetBar.Controls.CheckBoxX();
			CheckBoxX64Bit = new DevComponents.DotNetBar.Controls.CheckBoxX();
			SuspendLayout();
			//'CheckBoxX32Bit
			CheckBoxX32Bit.BackgroundStyle.Class = "";
			CheckBoxX32Bit.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			CheckBoxX32Bit.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
			CheckBoxX32Bit.Location = new System.Drawing.Point(3, 105);
			CheckBoxX32Bit.Name = "CheckBoxX32Bit";
			CheckBoxX32Bit.Size = new System.Drawing.Size(100, 23);
			CheckBoxX32Bit.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			CheckBoxX32Bit.TabIndex = 2;
			CheckBoxX32Bit.Text = "32-Bit";
			//'CheckBoxX64Bit
			CheckBoxX64Bit.BackgroundStyle.Class = "";
			CheckBoxX64Bit.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			CheckBoxX64Bit.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
			CheckBoxX64Bit.Location = new System.Drawing.Point(109, 105);
			CheckBoxX64Bit.Name = "CheckBoxX64Bit";
			CheckBoxX64Bit.Size = new System.Drawing.Size(100, 23);
			CheckBoxX64Bit.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			CheckBoxX64Bit.TabIndex = 3;
			CheckBoxX64Bit.Text = "64-Bit";
			//'SetupPanelDeployAs64Bit
			Controls.Add(CheckBoxX64Bit);
			Controls.Add(CheckBoxX32Bit);
			Name = "SetupPanelDeployAs64Bit";
			PanelDescription = "Please select wether you want to deploy the 32 or 64-bit files according your Domino server platform. Choosing the incorrect version will cause problems!";
			PanelTitle = "2. Deploy As 32/64-Bit";
			Controls.SetChildIndex(CheckBoxX32Bit, 0);
			Controls.SetChildIndex(CheckBoxX64Bit, 0);
			ResumeLayout(false);
		}

		internal virtual DevComponents.DotNetBar.Controls.CheckBoxX CheckBoxX32Bit {
			[global::System.Diagnostics.DebuggerNonUserCode()]
			get { return _CheckBoxX32Bit; }
			[global::System.Diagnostics.DebuggerNonUserCode(), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set { _CheckBoxX32Bit = value; }
		}
		internal virtual DevComponents.DotNetBar.Controls.CheckBoxX CheckBoxX64Bit {
			[global::System.Diagnostics.DebuggerNonUserCode()]
			get { return _CheckBoxX64Bit; }
			[global::System.Diagnostics.DebuggerNonUserCode(), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set { _CheckBoxX64Bit = value; }
		}

		public override void PanelRefresh()
		{
			if (!(CheckBoxX32Bit.Checked | CheckBoxX64Bit.Checked))
				SetupFormModule._SetupController._DeployAs64Bit = SetupFormModule._SetupController.Detect64Bit();
			if (!SetupFormModule._SetupController._DeployAs64Bit)
				CheckBoxX32Bit.Checked = true;
			else
				CheckBoxX64Bit.Checked = true;
		}
		public override bool PanelPrevious()
		{
			SetupFormModule._SetupController._DeployAs64Bit = CheckBoxX64Bit.Checked;
			return base.PanelPrevious();
		}
		public override bool PanelNext()
		{
			SetupFormModule._SetupController._DeployAs64Bit = CheckBoxX64Bit.Checked;
			return base.PanelNext();
		}
		private DevComponents.DotNetBar.Controls.CheckBoxX _CheckBoxX32Bit;
		private DevComponents.DotNetBar.Controls.CheckBoxX _CheckBoxX64Bit;
	}
}
