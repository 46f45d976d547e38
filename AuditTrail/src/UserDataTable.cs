/*
 * Copies every cell of a UsersTableModel into a DataTable named "Data". The table gets one column
 * per model column name, and each value is stored as its ToString text. The copy is made once, in
 * the constructor.
 */
using System.Windows.Forms;
using System.Data;
using System.Resources;

namespace AuditTrail
{    
    class UserDataTable
    {
        private DataTable dataTable;
        private UsersTableModel userTableModel;

        /// <summary>
        /// Leaves dataTable null, so getDataTable returns null for an instance built this way.
        /// </summary>
        public UserDataTable()
        {
        }

        public UserDataTable(UsersTableModel userTableModel)
        {
            this.userTableModel = userTableModel;
            dataTable = new DataTable("Data");
            setTableColumn();
            setTableData();
        }

        private void setTableColumn()
        {
            for (int i = 0; i < userTableModel.getColumnCount(); i++)
            {
                // Adding two columns with the same name throws, so model column names must be
                // distinct.
                dataTable.Columns.Add(userTableModel.getColumnName(i));
            }
        }

        private void setTableData()
        {
            for (int i = 0; i < userTableModel.getRowCount(); i++)
            {
                DataRow dataRow = dataTable.NewRow();

                for (int j = 0; j < userTableModel.getColumnCount(); j++)
                {
                    // Cells are matched to columns by name; a null cell value throws when ToString
                    // is called on it.
                    dataRow[userTableModel.getColumnName(j)] = userTableModel.getValueAt(i, j).ToString();
                }
                dataTable.Rows.Add(dataRow);
            }

        }

        public DataTable getDataTable()
        {
            return dataTable;
        }

    }
}
