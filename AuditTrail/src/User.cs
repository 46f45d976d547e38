/*
 * Holds one user's fields behind getters and setters. getRoles hands out the live list, so callers
 * such as ManageUser clear and refill roles in place. The activity list can be replaced but has no
 * getter.
 */
using System;
using System.Collections.Generic;
using com.dalrodor.audittrail;

namespace AuditTrail
{
    /// <summary>
    /// A user of the application as UserADO reads and writes it: login, details, roles and the
    /// activities its role permits.
    /// </summary>
    public class User
    {
        private int uid;
        private String loginID;
        private bool active;
        private String userName;
        private String email;
        private String dept;
        private String designation;
        /// <summary>
        /// Both lists start empty rather than null, so addRole works on a fresh User.
        /// </summary>
        private List<String> roles = new List<String>();
        private List<enumActivity> activitys = new List<enumActivity>();

        public int getUid() { return uid; }
        public void setUid(int uid) { this.uid = uid; }

        public String getLoginID() { return loginID; }
        public void setLoginID(String loginID) { this.loginID = loginID; }

        public bool is_Active() { return active; }
        public void setActive(bool active) { this.active = active; }

        public String getUserName() { return userName; }
        public void setUserName(String userName) { this.userName = userName; }

        public String getEmail() { return email; }
        public void setEmail(String email) { this.email = email; }

        public String getDept() { return dept; }
        public void setDept(String dept) { this.dept = dept; }

        public String getDesignation() { return designation; }
        public void setDesignation(String designation) { this.designation = designation; }

        public List<String> getRoles() { return roles; }
        public void addRole(String role) { roles.Add(role); }

        /// <summary>
        /// Stores the given list reference itself.
        /// </summary>
        public void setActivitys(List<enumActivity> activitys) { this.activitys = activitys; }
    }
}
