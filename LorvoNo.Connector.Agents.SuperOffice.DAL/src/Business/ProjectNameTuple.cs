/*
 * Carries just a project's ProjectId and Name from ProjectNameTupleTransferObject through
 * pass-through properties, with GetDefault returning 0 and string.Empty.
 */
using System.Data.SqlClient;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    public class ProjectNameTuple : LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.ProjectNameTupleTransferObject
    {
        public int ProjectId
        {
            get
            {
                return this.projectId;
            }
            set
            {
                this.projectId = value;
            }
        }
    
        /// <summary>
        /// Returns whatever was stored, including null if a caller assigned it; only GetDefault
        /// guarantees string.Empty.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
    
        /// <summary>
        /// Returns a fresh object on each call, so changing one default never alters another.
        /// </summary>
        public static ProjectNameTuple GetDefault()
        {
            return new ProjectNameTuple
            {
                projectId = default(int), 
                name = string.Empty, 
            };
        }
    }
}
