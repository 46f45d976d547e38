/*
 * Holds shared settings and helpers: the display date format, the tick length of one auto-logout
 * unit, a password-strength test, an enum listing and a lenient numeric check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;
using com.dalrodor.audittrail;
using com.dalrodor.util;

namespace AuditTrail
{
    public class Constants
    {
        public static String DATE_AND_TIME_FORMAT = "dd-MM-yyyy HH:mm:ss";

        /// <summary>
        /// DateTime ticks are 100 ns each, so 600,000,000 ticks equal 60 s.
        /// </summary>
        public const long INACTIVE_TIME_INTERVAL = 600000000; //1 minute

        public static bool IsPasswordStrong(String password)
        {
             // The password needs at least 8 characters, a digit, a lowercase letter, an uppercase
             // letter, and a character that is not an ASCII letter or digit. "Abcdef1!" passes;
             // "abcdef1!" fails.
             return Regex.IsMatch(password, @"^.*(?=.{8,})(?=.*\d)(?=.*[a-z])(?=.*[A-Z])(?=.*[^a-zA-Z0-9]).*$");
        }

        public static List<enumActivity> GetListOfEnumActivity()
        {
            List<enumActivity> lstActivity = (List<enumActivity>)GeneralUtility.EnumToList<enumActivity>();            
            return lstActivity;
        }
        public static List<enumActivity> ListOfApplicationEnumActivity { get; set; }

        public static bool IsNumeric(object Expression)
        {
            bool isNum;
            double retNum;
            // NumberStyles.Any accepts decimals, exponents, thousands separators and spaces, so
            // "1,000.5" counts as numeric. A null input becomes "" and fails.
            isNum = Double.TryParse(Convert.ToString(Expression), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out retNum);
            return  isNum;
        }

    }
}
