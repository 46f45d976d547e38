/*
 * Holds an activity ID together with its per-role active flags. It looks the ID up in
 * Constants.GetListOfEnumActivity to give the matching enum value and that value's description.
 */
using System;
using System.Collections.Generic;

namespace AuditTrail
{
    public class UserActivity
    {
        private int activityID;
        /// <summary>
        /// Set only through setListUserActivityActive; null until then.
        /// </summary>
        private List<UserActivityActive> lstRoleActive;
        
        public UserActivity(int activityID)
        {
            this.activityID = activityID;
        }

        public int getActivityID()
        {
            return activityID;
        }

        public com.dalrodor.audittrail.enumActivity getEnumActivity()
        {
            // activityID is used as a position in the list, so it must fall inside the list's
            // range.
            return Constants.GetListOfEnumActivity()[activityID];
        }       

        public string getActivityDescription()
        {            
            return com.dalrodor.util.GeneralUtility.GetEnumDescription(Constants.GetListOfEnumActivity()[activityID]);            
        }

        public List<UserActivityActive> getListUserActivityActive()
        {
            return lstRoleActive;
        }

        public void setListUserActivityActive(List<UserActivityActive> lstRoleActive)
        {
            this.lstRoleActive = lstRoleActive;
        }

    }

    /// <summary>
    /// One entry of that list: a role ID paired with an active flag.
    /// </summary>
    public class UserActivityActive
    {
        public Int32 Role_ID { get; set; }
        public Boolean Is_Active { get; set; }
    }
}
