using System;

namespace com.dalrodor.audittrail
{
    /// <summary>
    /// One row of the audit trail: who did which activity when, with the values it changed.
    /// </summary>
    public class AuditTrailEntry
    {
        public int activityId;
        public DateTime activityTime;
        public int userId;
        public String newValue;
        public String oldValue;
        public String remark;
    }
}
