/*
 * Unrelated static helpers with no shared state. They cover network and OS lookups, calendar
 * arithmetic for week-based dates, binary file persistence, content hashing, and enum reflection
 * built on DescriptionAttribute. The write and read methods share only the BinaryFormatter file
 * format, so a file written by one can be read back by the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.Globalization;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

namespace com.dalrodor.util
{
    public class GeneralUtility
    {

        //
        // Public methods
        //
        
        public static string GetLocalIPAddress()
        {
            IPHostEntry host;
            string localIP = "";
            host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (IPAddress ip in host.AddressList)
            {
                // InterNetwork is the IPv4 family. The loop keeps overwriting localIP, so the last
                // IPv4 address in the DNS entry is returned, or an empty string when there is
                // none.
                if (ip.AddressFamily.ToString() == "InterNetwork")
                {
                    localIP = ip.ToString();
                }
            }
            return localIP;
        }

        public static DateTime ConvertDateFromNoOfWeek(int iNoOfweek, int iYear)
        {

            DateTime firstDayOfTheYear = new DateTime(iYear, 1, 1);
            // DayOfWeek counts Sunday as 0, so iDays runs from 4 down to -2. That places
            // firstThursday between the last days of the previous year and the fourth day of this
            // one.
            int iDays = 4 - (int)firstDayOfTheYear.DayOfWeek;
            DateTime firstThursday = firstDayOfTheYear.AddDays(iDays);

            Calendar cal = CultureInfo.CurrentCulture.Calendar;
            // With FirstFourDayWeek, a Thursday before the first of the year falls in the previous
            // year's last week, so weekOfYear is 52 or 53 and no week is subtracted. If the year
            // starts on a Saturday, firstThursday is two days earlier, and week 1's Monday is that
            // Thursday + 7 - 3, the third day of the year. If the year starts on a Wednesday,
            // firstThursday is in week 1, weekNum drops to 0, and Thursday - 3 gives the Monday
            // two days before the year.
            int weekOfYear = cal.GetWeekOfYear(firstThursday, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);

            // Nothing overlaps. Calculate the mondays from the first week.
            int weekNum = iNoOfweek;
            // The first Thursday already lies in week 1, so count one week less
            if (weekOfYear <= 1)
            {
                weekNum -= 1;
            }
            // Return the start of the week for the given week number of the year
            // (Add the days minus three because we want to get back to the monday of the given week - Because the First Thursday Will always be in the first week)
            DateTime dtFirstDayOfTheWeek = firstThursday.AddDays(weekNum * 7).AddDays(-3);

            return dtFirstDayOfTheWeek;
        }

        public static int GetOsVersion()
        {
            OperatingSystem os = System.Environment.OSVersion;
            Version osInfo = os.Version;

            // Only the major component is returned, for example 10 for a version 10.0.x.
            return osInfo.Major;
        }

        public static void WriteSerializeFile(string strFilePath, object objValue)
        {
            FileStream fsWrite = null;
            try
            {
                fsWrite = System.IO.File.Open(strFilePath, FileMode.Create);
                BinaryFormatter bfWriter = new BinaryFormatter();

                // The type of objValue, and every type it references, must be marked serializable
                // or Serialize throws. FileMode.Create above replaces an existing file.
                bfWriter.Serialize(fsWrite, objValue);

                fsWrite.Close();
            }
            catch (Exception)
            {
                if (fsWrite != null)
                    fsWrite.Close();
                throw;
            }
        }

        /// <summary>
        /// Returns null when the file is missing, unreadable or fails to deserialize, so null is
        /// also the failure result.
        /// </summary>
        public static object ReadSerializeFile(string strFilePath)
        {
            object objValue = null;

            try
            {
                FileStream fsRead = System.IO.File.Open(strFilePath, FileMode.Open);
                fsRead.Position = 0;
                BinaryFormatter bfRead = new BinaryFormatter();

                objValue = bfRead.Deserialize(fsRead);

                fsRead.Close();
            }
            catch (Exception)
            {
            }

            return objValue;
        }

        /// <summary>
        /// Hashes the object's DataContractSerializer XML with SHA-1, turning the 20-byte digest
        /// into a 28-character Base64 string. Objects with identical serialized XML get identical
        /// hashes, and a null argument throws at GetType.
        /// </summary>
        public static string GetHashValueForObject(object objValue)
        {
            DataContractSerializer dcsValue = new DataContractSerializer(objValue.GetType());

            MemoryStream msValue = new MemoryStream();

            dcsValue.WriteObject(msValue, objValue);

            byte[] byteArrValue = msValue.ToArray();

            SHA1CryptoServiceProvider sha1Value = new SHA1CryptoServiceProvider();

            byte[] byteArrHashValue = sha1Value.ComputeHash(byteArrValue);

            string strHashValue = Convert.ToBase64String(byteArrHashValue);

            return strHashValue;
        }

        public static string GetEnumDescription(Enum value)
        {
            // value must be a named member. A value whose text matches no field, such as a
            // combined flags value, makes GetField return null, and the next line then throws.
            FieldInfo fi = value.GetType().GetField(value.ToString());

            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes != null && attributes.Length > 0) return attributes[0].Description;
            else return value.ToString();
        }

        /// <summary>
        /// Compares descriptions with exact, case-sensitive equality and returns the first matching
        /// value. It returns 0 when nothing matches, which looks the same as a member whose value
        /// is 0. The unboxing cast requires an int-based enum.
        /// </summary>
        public static int GetEnumFromDescription(string description, Type enumType)
        {
            foreach (FieldInfo fi in enumType.GetFields())
            {
                DescriptionAttribute attribute =
                    Attribute.GetCustomAttribute(fi,
                        typeof(DescriptionAttribute)) as DescriptionAttribute;

                if (attribute == null)
                {
                    continue;
                }

                if (attribute.Description == description)
                {
                    return (int)fi.GetValue(null);
                }
            }

            return 0;
        }

        public static IEnumerable<T> EnumToList<T>()
        {
            Type enumType = typeof(T);

            // Can't use type constraints on value types, so have to do check like this
            if (enumType.BaseType != typeof(Enum))
                throw new ArgumentException("T must be of type System.Enum");

            System.Array enumValArray = Enum.GetValues(enumType);

            List<T> enumValList = new List<T>(enumValArray.Length);

            // Iterating as int requires the enum's underlying type to be int. Each value is turned
            // back into T by parsing its numeric text.
            foreach (int val in enumValArray)
            {
                enumValList.Add((T)Enum.Parse(enumType, val.ToString()));
            }

            return enumValList;
        }
    }
}
