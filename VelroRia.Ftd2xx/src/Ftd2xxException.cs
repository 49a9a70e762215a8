/*
 * Turns a driver FtStatus code into an exception whose message is the Description attribute text
 * on that enum member, or the member's name if it has none. The code stays available through
 * Status.
 */
using System;
using System.Reflection;
using System.ComponentModel;

namespace VelroRia.Ftd2xx {
	public class Ftd2xxException : Exception {

		private FtStatus status = 0;

		public FtStatus Status {
			get { return status; }
			set { status = value; }
		}

		public Ftd2xxException() {
		}
		
		public Ftd2xxException(FtStatus status) : base(GetEnumDescription(status)) {
			this.status = status;
		}


		private static string GetEnumDescription(object obj) 
		{
			// A value with no named member finds nothing here and falls back to its ToString text.
			MemberInfo[] minfoarray = obj.GetType().GetMember(obj.ToString());
			if (minfoarray != null && minfoarray.Length > 0) 
			{
				object[] attributes = minfoarray[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
				if (attributes != null && attributes.Length > 0)
					return ((DescriptionAttribute)attributes[0]).Description;
			}
			return obj.ToString();
		}
		
	}
}
