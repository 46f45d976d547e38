using System;

namespace AuditTrail
{
    public class ApplicationSystem
    {
        private static CurrentStatus status;
         /// <summary>
         /// The static constructor runs once, before the first use of any member, so
         /// getCurrentStatus never returns the placeholder that is replaced on the next line.
         /// </summary>
         static ApplicationSystem() 
        {
            status = new CurrentStatus();
            status = CurrentStatusADO.getInstance().loadCurrentStatus();
        }

         public static CurrentStatus getCurrentStatus()
         {
             return status;
         }

        /// <summary>
        /// try to login in with the given login/password. 
        /// If successful current status is populated with current user, 
        /// otherwise it just returns the result.
        /// </summary>
        /// <param name="login"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static UserADO.AuthenticationResult login(String login, String password)
        {
            UserADO.AuthenticationResult result = UserADO.AuthenticationResult.FAIL;
            result = UserADO.getInstance().authenticateUser(login, password);
            // An expired password still logs the user in; the caller reads the returned result to
            // act on the expiry.
            if (result == UserADO.AuthenticationResult.OK || result == UserADO.AuthenticationResult.PASSWORD_EXPIRE)
            {
                User loggedInUser = UserADO.getInstance().getUser(login);
                status.login(loggedInUser);
            }
            return result;
        }

	/// <summary>
	/// Logoff the current user of AuditTrail client
	/// </summary>
        public static void logoff()
        {
            // The last activity time is saved even when nobody is logged in.
            getCurrentStatus().saveLastActivityTime(DateTime.Now.Ticks);
            // Logging off with no current user only records the time and leaves the status
            // untouched.
            if (getCurrentStatus().getLoggedInUser() != null)
            {
                getCurrentStatus().getLoggedInUser();
                Console.WriteLine("************CURRENT USER LOGGED OUT**************");
                status.logoff();
            }
        }


    }
}
