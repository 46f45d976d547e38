using System;
using System.Collections.Generic;

namespace com.dalrodor.audittrail
{
    /// <summary>
    /// The filters a reader applies; the dates bound the activity time, both ends included.
    /// </summary>
    public enum enumAuditTrailSearchCriteria
    {
        Search_startDate,
        Search_endDate,
        Search_User,
        Search_activityID
    }

    public interface IAuditTrailReader
    {
        List<AuditTrailEntry> GetAuditTrailForCriteria(Dictionary<enumAuditTrailSearchCriteria, Object> criteria);
    }

    public interface IAuditTrailWriter
    {
        void AddEntry(AuditTrailEntry entry);
    }

    public interface IAuditTrail
    {
        IAuditTrailReader GetAuditTrailReader();
        IAuditTrailWriter GetAuditTrailWriter();
    }
}
