/*
 * Holds the security settings that ConfigurationADO reads and writes and that UpdateConfiguration
 * edits.
 */
namespace AuditTrail
{
    public class Configuration
    {
        public long PasswordExpiryDays
        {
            get;
            set;
        }
        public bool PasswordComplexityEnable
        {
            get;
            set;
        }
        public int MaxPasswordFailCount
        {
            get;
            set;
        }
        public int MaxLastRepeatPasswordCount
        {
            get;
            set;
        }
        /// <summary>
        /// CurrentStatus counts this in units of 600,000,000 ticks each, which is minutes; a value
        /// of 0 turns auto logout off.
        /// </summary>
        public int AutoLogoutTimeInterval
        {
            get;
            set;
        }

        /// <summary>
        /// GetConfiguration sets this to 15 when it finds a row; SetConfiguration does not store
        /// it.
        /// </summary>
        public int PasswordExpiryDaysNotification
        {
            get;
            set;
        }
    }
}
