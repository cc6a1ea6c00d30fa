using System.Data.Common;
using MySqlConnector;
using System.Data.SqlClient;
using System.Data.SQLite;

namespace BelteLor
{
    #region ENUMNERATION
    //NOTE:  Never change this enum value order and Parameter Names as per requirement add only new enum items at end of list.
    public enum DbTypes
    {
        /// <summary>
        /// Members take implicit values 0 to 3, so reordering changes what stored numbers mean.
        /// </summary>
        MySQL, SqlServer, SQLite, MariaDB
    }
    #endregion
}
