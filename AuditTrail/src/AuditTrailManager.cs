/*
 * Builds a filtered audit-trail table. It fetches entries for a date range, activity and user,
 * wraps them in AuditTrailTableModel, and passes that model to AuditTrailDataTable, which produces
 * the returned DataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using com.dalrodor.audittrail;

namespace AuditTrail
{
    public static class AuditTrailManager
    {
        public static DataTable GetAuditTrailDataTable(DateTime startDate, DateTime endDate, int iActivity, String user)
        {
            List<AuditTrailEntry> lstAuditTrail = AuditTrailADO.getInstance().getAuditTrails(startDate, endDate, iActivity, user);
            AuditTrailTableModel trailModel = new AuditTrailTableModel();
            trailModel.setActivities(lstAuditTrail);
            AuditTrailDataTable dataTable = new AuditTrailDataTable(trailModel);
            return dataTable.getDataTable();
        }        
    }
}
