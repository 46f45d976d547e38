/*
 * Presents a list of User objects as a read-only table of seven columns. The column constants
 * index the names, widths and cell values, and each row is the list element at that index.
 * setUsers must run first. It also sizes a separate per-row flag array, which isActive and
 * setActive read and write apart from each user's own active value.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace AuditTrail
{
	public class UsersTableModel
	{
		public const int ACTIVE = 0;
		public const int NAME = 1;
		public const int LOGIN_ID = 2;
		public const int ROLE = 3;
		public const int EMAIL = 4;
		public const int DEPARTMENT = 5;
		public const int DESIGNATION = 6;
		
		private List<User> users;
		private bool[] active;
		
		public UsersTableModel()
		{
			
		}
		
		/// <summary>
		/// When the list is non-null, a new all-false flag array of the same length replaces any
		/// earlier flags.
		/// </summary>
		public void setUsers(List<User> users)
		{
			this.users = users;
			if(users != null)
				active = new bool[users.Count];
		}
		
		
		public bool isCellEditable(int row, int col)
		{
			return false; //This causes all cells to be not editable
		}
		
		public int getColumnCount()
		{
			return 7;
		}
		
		public int getRowCount()
		{
			if(users != null)
				return users.Count;
			return 0;
		}
		
		public string getColumnName(int col)
		{
			switch (col)
			{
				case UsersTableModel.ACTIVE: return "ACTIVE";
				case UsersTableModel.NAME: return "NAME";
				case UsersTableModel.LOGIN_ID: return "LOGIN ID";
				case UsersTableModel.ROLE: return "ROLE";
				case UsersTableModel.EMAIL: return "EMAIL";
				case UsersTableModel.DEPARTMENT: return "DEPARTMENT";
				case UsersTableModel.DESIGNATION: return "DESIGNATION";
				default: return "";
			}
		}
		
		public Object getValueAt(int row, int col)
		{
			switch (col)
			{
				// This is the user's own is_Active value, not the flag array.
				case UsersTableModel.ACTIVE: return users[row].is_Active(); 
				case UsersTableModel.NAME: return users[row].getUserName();
				case UsersTableModel.LOGIN_ID: return users[row].getLoginID();
				case UsersTableModel.ROLE:
				{
					List<String> roles = users[row].getRoles();
					StringBuilder sb = new StringBuilder();
					foreach (String s in roles)
					{
						sb.Append(s);
						sb.Append(", ");
					}
					// Removes the trailing separator: roles A and B build "A, B, " and become "A,
					// B". With no roles the builder stays empty, so nothing is removed.
					if(sb.Length >= 2)
						sb.Remove(sb.Length-2,2);
					return sb.ToString();
				}
				case UsersTableModel.EMAIL: return users[row].getEmail();
				case UsersTableModel.DEPARTMENT: return users[row].getDept();
				case UsersTableModel.DESIGNATION: return users[row].getDesignation();
				default: return null;
			}
		}
		
		public int getColumnWidth(int col)
		{
			switch(col)
			{
				case ACTIVE: return 100;
				case NAME: return 150;
				case LOGIN_ID: return 150;
				case ROLE: return 150;
				case EMAIL: return 150;
				case DEPARTMENT: return 150;
				case DESIGNATION: return 150;
				// Unknown columns get the same 150 as every column except ACTIVE.
				default: return 150;
			}
		}
		
		public User getUser(int row)
		{
			return users[row];
		}
		
		public bool isActive(int row)
		{
			return active[row];
		}
		
		public void setActive(int row, bool b)
		{
			active[row] = b;
		}
		
	}
}
