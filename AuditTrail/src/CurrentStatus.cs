/*
 * Tracks the logged-in user and the time of the last activity, and mirrors each change to the
 * database through CurrentStatusADO. Callers pass activity times as DateTime ticks.
 * isAutoLogoutTime compares a new tick value with the last saved one. Past the configured limit,
 * it logs the user off and records a sign-out audit entry.
 */
using System;
using com.dalrodor.audittrail;

namespace AuditTrail
{
    public class CurrentStatus
    {
        private User loggedInUser;
        /// <summary>
        /// This defaults to tick 0, so before any call to saveLastActivityTime the elapsed time
        /// equals the whole activityTime passed in.
        /// </summary>
        private DateTime lastActivityTime = new DateTime();

        public void login(User user)
        {
            this.setLoggedInUser(user);
            CurrentStatusADO.getInstance().login(user);
        }

        public void logoff()
        {
            this.setLoggedInUser(null);
            CurrentStatusADO.getInstance().logoff();
        }         

        public void saveLastActivityTime(long activityTime)
        {
            try
            {
                // A tick value outside the DateTime range throws before the field changes. A
                // persistence failure leaves the new time in memory only. Both cases are logged,
                // not rethrown.
                DateTime actTime = new DateTime(activityTime);
                setLastActivityTime(actTime);
                CurrentStatusADO.getInstance().saveLastActivityTime(this.lastActivityTime);
            }
            catch (Exception ex)
            {
                IxveLixLog.WriteMsg("AuditTrail.log", "CurrentStatus @ saveLastActivityTime Ex = " + ex.ToString());
            }
        }

        public bool isAutoLogoutTime(long activityTime)
        {
            // An interval of 0 disables auto logout. This path reads the configuration from the
            // database twice.
            if (ConfigurationADO.getInstance().GetConfiguration().AutoLogoutTimeInterval == 0)
            {
                return false;
            }
            // The comparison is strict and in ticks. With an interval of 5, the limit is 5 ×
            // 600,000,000 = 3,000,000,000 ticks (five minutes), and one tick more triggers logout.
            if ((activityTime - lastActivityTime.Ticks) > (ConfigurationADO.getInstance().GetConfiguration().AutoLogoutTimeInterval * Constants.INACTIVE_TIME_INTERVAL))
            {
                User u = null;
                if (ApplicationSystem.getCurrentStatus().getLoggedInUser() != null)
                {
                    // The user is captured before logoff() clears this instance's logged-in user,
                    // so the audit entry can still name them.
                    u = ApplicationSystem.getCurrentStatus().getLoggedInUser();
                    logoff();
                    AuditTrailADO.getInstance().saveAuditActivity(DateTime.Now.Ticks, u.getUid(), enumActivity.Signout, u.getLoginID() + " logged out automatically", "-", "");
                    return true;
                }
            }
            return false;
        }

        public User getLoggedInUser()
        {
            return this.loggedInUser;
        }

        public void setLoggedInUser(User loggedInUser)
        {
            this.loggedInUser = loggedInUser;
        }

        public void setLastActivityTime(DateTime lastActivityTime)
        {
            this.lastActivityTime = lastActivityTime;
        }
    }
}
