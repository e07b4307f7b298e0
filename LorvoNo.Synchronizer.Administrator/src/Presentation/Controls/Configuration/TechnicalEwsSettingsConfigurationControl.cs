using System.Linq;
using System.Windows.Forms;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration
{
    /// <summary>
    /// The EWS servers without ranking (the start without /RANKED): the ranked page with its rank
    /// column hidden.
    /// </summary>
    public class TechnicalEwsSettingsConfigurationControl : TechnicalEwsRankedSettingsConfigurationControl
    {
        public TechnicalEwsSettingsConfigurationControl()
        {
            foreach (Control found in Controls.Find("viewServers", true))
            {
                var grid = found as DataGridView;
                foreach (DataGridViewColumn column in grid == null ? new DataGridViewColumn[0] : grid.Columns.Cast<DataGridViewColumn>().Where(c => c.DataPropertyName == "Rank").ToArray())
                {
                    column.Visible = false;
                }
            }
        }
    }
}
