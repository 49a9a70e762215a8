using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace VelroRia
{
	/// <summary>
	/// Helper class to fill Nortatix Combo box from enum.
	/// </summary>
	public static class EnumListText
	{
		/// <summary>
		/// Placed on enum members to give them display text. Without it, the member name is shown.
		/// </summary>
		[AttributeUsage(AttributeTargets.Enum | AttributeTargets.Field, AllowMultiple = false)]
		public sealed class Description : Attribute
		{
			private string text;
			public string Text
			{
				get { return text; }
			}
			public Description(string text)
			{
				this.text = text;
			}
		}

		/// <summary>
		/// Get enum description text from a enum
		/// </summary>
		/// <param name="value">enum</param>
		/// <returns>enum description text</returns>
		private static string GetText(Enum value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			// value must be a single named member, because GetField looks the member up by this
			// name.
			string text = value.ToString();

			// Get possible Description attribures
			Description[] attribute = (Description[])(value.GetType().GetField(text).GetCustomAttributes(typeof(Description), false));			
			if ((attribute != null) && (attribute.Length > 0))
			{
				text = attribute[0].Text;
			}

			return text;
		}
		
		/// <summary>
		/// Get enum values and description as a class
		/// </summary>
		/// <param name="type">enum type</param>
		/// <returns>IList class with enum type, value and description text</returns>
		public static IList ToList(Type type)
		{
			// Anything that is not an enum type is rejected here too, with the same exception.
			if (type == null || type.BaseType != typeof(Enum))
			{
				throw new ArgumentNullException("type");
			}

			ArrayList list = new ArrayList();
			Array enumValArray = Enum.GetValues(type);

			foreach (Enum val in enumValArray)
			{
				// Key holds the enum value and Value holds the display text, so a combo box can
				// bind to either.
				KeyValuePair<Enum, string> kvp = new KeyValuePair<Enum,string>(val, EnumListText.GetText(val));
				list.Add(kvp);
			}
			return list;
		}
	}
}
