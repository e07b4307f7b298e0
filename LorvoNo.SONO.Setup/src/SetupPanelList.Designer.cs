using Microsoft.VisualBasic;

using Microsoft.VisualBasic.CompilerServices;
namespace LorvoNo.SONO.Setup
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public class SetupPanelList : SetupPanel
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
			ListViewExX = new DevComponents.DotNetBar.Controls.ListViewEx();
			ColumnHeaderStatus = new System.Windows.Forms.ColumnHeader();
			ColumnHeaderDescription = new System.Windows.Forms.ColumnHeader();
			ColumnHeaderMessage = new System.Windows.Forms.ColumnHeader();
			SuspendLayout();
			//'ListViewExX
			ListViewExX.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			ListViewExX.Border.Class = "ListViewBorder";
			ListViewExX.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			ListViewExX.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.ColumnHeaderStatus,
			this.ColumnHeaderDescription,
			this.ColumnHeaderMessage
		});
			ListViewExX.FullRowSelect = true;
			ListViewExX.GridLines = true;
			ListViewExX.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			ListViewExX.Location = new System.Drawing.Point(3, 105);
			ListViewExX.MultiSelect = false;
			ListViewExX.Name = "ListViewExX";
			ListViewExX.ShowItemToolTips = true;
			ListViewExX.Size = new System.Drawing.Size(494, 363);
			ListViewExX.TabIndex = 2;
			ListViewExX.UseCompatibleStateImageBehavior = false;
			ListViewExX.View = System.Windows.Forms.View.Details;
			//'ColumnHeaderStatus
			ColumnHeaderStatus.Text = "Status";
			//'ColumnHeaderDescription
			ColumnHeaderDescription.Text = "Description";
			//'ColumnHeaderMessage
			ColumnHeaderMessage.Text = "Message";
			//'SetupPanelList
			Controls.Add(ListViewExX);
			Name = "SetupPanelList";
			Controls.SetChildIndex(ListViewExX, 0);
			ResumeLayout(false);
		}

		internal virtual DevComponents.DotNetBar.Controls.ListViewEx ListViewExX {
			[global::System.Diagnostics.DebuggerNonUserCode()]
			get { return _ListViewExX; }
			[global::System.Diagnostics.DebuggerNonUserCode(), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set { _ListViewExX = value; }
		}

		internal virtual System.Windows.Forms.ColumnHeader ColumnHeaderStatus {
			[global::System.Diagnostics.DebuggerNonUserCode()]
			get { return _ColumnHeaderStatus; }
			[global::System.Diagnostics.DebuggerNonUserCode(), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set { _ColumnHeaderStatus = value; }
		}
		internal virtual System.Windows.Forms.ColumnHeader ColumnHeaderDescription {
			[global::System.Diagnostics.DebuggerNonUserCode()]
			get { return _ColumnHeaderDescription; }
			[global::System.Diagnostics.DebuggerNonUserCode(), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set { _ColumnHeaderDescription = value; }
		}
		internal virtual System.Windows.Forms.ColumnHeader ColumnHeaderMessage {
			[global::System.Diagnostics.DebuggerNonUserCode()]
			get { return _ColumnHeaderMessage; }
			[global::System.Diagnostics.DebuggerNonUserCode(), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set { _ColumnHeaderMessage = value; }
		}
		private DevComponents.DotNetBar.Controls.ListViewEx _ListViewExX;
		private System.Windows.Forms.ColumnHeader _ColumnHeaderStatus;
		private System.Windows.Forms.ColumnHeader _ColumnHeaderDescription;
		private System.Windows.Forms.ColumnHeader _ColumnHeaderMessage;

		public readonly System.Collections.Generic.List<SetupPart> SetupParts = new System.Collections.Generic.List<SetupPart>();

		public SetupPanelList()
		{
			InitializeComponent();

			ListViewExX.SmallImageList = new System.Windows.Forms.ImageList();
			ListViewExX.SmallImageList.ImageSize = new System.Drawing.Size(32, 32);
			ListViewExX.SmallImageList.Images.Add("0", My.Resources.Resources.IconUnknown);
			ListViewExX.SmallImageList.Images.Add("1", My.Resources.Resources.IconOK);
			ListViewExX.SmallImageList.Images.Add("2", My.Resources.Resources.IconInformation);
			ListViewExX.SmallImageList.Images.Add("3", My.Resources.Resources.IconWarning);
			ListViewExX.SmallImageList.Images.Add("4", My.Resources.Resources.IconError);

			Init();

			ListViewExX.AutoResizeColumns(System.Windows.Forms.ColumnHeaderAutoResizeStyle.ColumnContent);
		}

		protected virtual void Init()
		{
		}

		protected void InitPart(ref SetupPart _SetupPart)
		{
			SetupParts.Add(_SetupPart);
			ListViewExX.Items.Add(_SetupPart);
		}

		public override bool PanelNext()
		{
			ExecuteParts();
			foreach (SetupPart part in SetupParts)
			{
				if (part.SetupPartStatus != ESetupPartStatus.SOK && part.SetupPartStatus != ESetupPartStatus.SWarning)
				{
					if (DevComponents.DotNetBar.TaskDialog.Show(SetupFormModule._SetupForm.Text, DevComponents.DotNetBar.eTaskDialogIcon.ShieldStop, "Unable to continue:", part.SetupPartMessage, DevComponents.DotNetBar.eTaskDialogButton.Ok | DevComponents.DotNetBar.eTaskDialogButton.Retry) == DevComponents.DotNetBar.eTaskDialogResult.Retry)
						return PanelNext();
					return false;
				}
			}
			return base.PanelNext();
		}

		protected void ExecuteParts()
		{
			foreach (SetupPart part in SetupParts)
			{
				SetupFormModule._SetupController.SetupLog = part.SetupPartDescription;
				part.Execute();
				SetupFormModule._SetupController.SetupLog = "--> " + part.SetupPartStatus.ToString().TrimStart('S') + "  " + part.SetupPartMessage;
				System.Threading.Thread.Sleep(100);
			}
			ListViewExX.AutoResizeColumns(System.Windows.Forms.ColumnHeaderAutoResizeStyle.ColumnContent);
			System.Threading.Thread.Sleep(500);
		}
	}
}
