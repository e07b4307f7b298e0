/*
 * Builds the path of SetupController.ServletsPropertiesFile under the data path set by ADataPath.
 * The path is stored on the controller before the existence check, so it is kept whether or not
 * the file exists.
 */
using System.Security.Permissions;
using System.Windows.Forms;
using System.IO;

namespace LorvoNo.SONO.Setup
{
	public class AServletsProperties : SetupPart
	{

		public AServletsProperties() : base(string.Format("Locate the '{0}' file.", SetupController.ServletsPropertiesFile)) {
		}


		protected override ESetupPartStatus DoExecute() {
			
			SetupFormModule._SetupController._ServletsPropertiesPath = Path.Combine(SetupFormModule._SetupController._DataPath, SetupController.ServletsPropertiesFile);
			// A missing file is not an error here. The part returns SWarning instead of throwing,
			// so Execute does not mark it SError.
			if (!File.Exists(SetupFormModule._SetupController._ServletsPropertiesPath)) {
				this.SetupPartMessage = string.Format("File '{0}' does not exist, will be created.", SetupFormModule._SetupController._ServletsPropertiesPath);
				return ESetupPartStatus.SWarning;
			}
			this.SetupPartMessage = SetupFormModule._SetupController._ServletsPropertiesPath;
			return ESetupPartStatus.SOK;
		}
	}
}
