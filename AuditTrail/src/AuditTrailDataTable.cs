/*
 * Copies an AuditTrailTableModel into a DataTable for grid binding: one column per model column
 * name, then one row per model row with values from getValueAt. The copy is made once in the
 * constructor, so later model changes need a new instance.
 */
using System.Data;
using AuditTrail;
using com.dalrodor.audittrail;

namespace AuditTrail
{
    class AuditTrailDataTable
    {
        DataTable dataTable;
        AuditTrailTableModel auditTrailTableModel;

        /// <summary>
        /// Leaves the table null, so getDataTable returns null for an instance built this way.
        /// </summary>
        public AuditTrailDataTable() {}

        public AuditTrailDataTable(AuditTrailTableModel auditTrailTableModel)
        {
            this.auditTrailTableModel = auditTrailTableModel; 
            this.dataTable = new DataTable("AuditTrail");
            setTableColumn();

            setTableData();
        }

        private void setTableColumn()
        {
            for (int i = 0; i < auditTrailTableModel.getColumnCount(); i++)
            {
                dataTable.Columns.Add(auditTrailTableModel.getColumnName(i));
            }
        }

        private void setTableData() 
        {
            for (int y = 0; y < auditTrailTableModel.getRowCount(); y++)
            {
                DataRow dr = dataTable.NewRow();
             
                for (int x = 0; x < auditTrailTableModel.getColumnCount(); x++)
                {
                    dr[auditTrailTableModel.getColumnName(x)] = auditTrailTableModel.getValueAt(y, x);
                }

                dataTable.Rows.Add(dr);
            }
        }

        public DataTable getDataTable()
        {
            return this.dataTable;
        }
    }
}
