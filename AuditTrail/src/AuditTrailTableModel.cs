/*
 * Presents a list of audit-trail entries as a read-only grid of six columns. getColumnName,
 * getColumnWidth and getValueAt each switch on the same column constants, so the three stay
 * aligned. Until setActivities is called, the row count is 0 and every cell is an empty string.
 * Login cells are looked up from the database each time they are read.
 */
using System;
using System.Collections.Generic;
using com.dalrodor.audittrail;
using com.dalrodor.util;

namespace AuditTrail
{
    class AuditTrailTableModel
    {

        /// <summary>
        /// These are positions as well as labels. Adding or reordering a column means changing
        /// these constants, getColumnCount and every switch below.
        /// </summary>
        public const int TIME_STAMP = 0;
        public const int LOGIN_ID = 1;
        public const int ACTIVITY = 2;
        public const int NEW_VALUE = 3;
        public const int OLD_VALUE = 4;
        public const int REMARK = 5;

        private List<AuditTrailEntry> lstAuditTrailEntry;

        public AuditTrailTableModel()
        {
            
        }

        public Boolean isCellEditable() { return false; }

        public int getColumnCount(){ return 6; }

        public int getRowCount()
        {
            if (lstAuditTrailEntry == null)
            {
                return 0; 
            }
            return lstAuditTrailEntry.Count;
        }

        public string getColumnName(int col)
        {
            switch (col)
            {
                case TIME_STAMP: return "Date Time";
                case LOGIN_ID: return "Login";
                case ACTIVITY: return "Activity";
                case NEW_VALUE: return "New Value";
                case OLD_VALUE: return "Old Value";
                case REMARK: return "Remark";
                default: return "";
            }
        }

        public int getColumnWidth(int col)
        {
            switch (col)
            {
                case TIME_STAMP: return 125;
                case LOGIN_ID: return 100;
                case ACTIVITY: return 125;
                case NEW_VALUE: return 300;
                case OLD_VALUE: return 300;
                case REMARK: return 300;
                default: return 100;
            }
        }

        public Object getValueAt(int row, int col)
        {
            // With no list set yet, every cell reads as an empty string, which matches the zero
            // row count.
            if (lstAuditTrailEntry == null)
            {
                return "";
            }

            switch (col)
            {
                // row is not bounds-checked here, so a row outside 0..getRowCount()-1 makes the
                // list indexer throw.
                case TIME_STAMP: return this.lstAuditTrailEntry[row].activityTime.ToString(Constants.DATE_AND_TIME_FORMAT);
                case LOGIN_ID:
                    {
                        // Each cell read makes one user lookup, so rendering n rows costs n
                        // database queries.
                        User objUser = UserADO.getInstance().getUser(this.lstAuditTrailEntry[row].userId);
                        return objUser.getUserName();
                    }
                case ACTIVITY:
                    {
                        // The stored activityId is used as a position in the enum's value list, so
                        // it must fall within that list's range.
                        List<enumActivity> lstActivity = (List<enumActivity>)GeneralUtility.EnumToList<enumActivity>();
                        return lstActivity[this.lstAuditTrailEntry[row].activityId];
                    }
                case NEW_VALUE: return this.lstAuditTrailEntry[row].newValue;
                case OLD_VALUE: return this.lstAuditTrailEntry[row].oldValue;
                case REMARK: return this.lstAuditTrailEntry[row].remark;
            }

            // Column indexes outside 0..5 fall through to an empty string.
            return "";
        }

        public void setActivities(List<AuditTrailEntry> lstAuditTrailEntry)
        {
            this.lstAuditTrailEntry = lstAuditTrailEntry;
        }
    }

}
