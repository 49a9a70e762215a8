namespace VelroRia
{
	using System;
	using System.Reflection;

	[AttributeUsage(AttributeTargets.Property)]
	public class CopyableAttribute : Attribute
	{
		/// <summary>
		/// Property is copyable. This attribute is for the ObjectCopy function's information only, it stores no other information.
		/// </summary>
		public readonly bool Copyable;

		/// <summary>
		/// Property is copyable. This attribute is for the ObjectCopy function's information only, it stores no other information.
		/// </summary>
		public CopyableAttribute()
		{
			Copyable = true;
		}

		/// <summary>
		/// Property is copyable, as indicated by the Property value. This attribute is for the ObjectCopy function's information only, it stores no other information.
		/// </summary>
		/// <param name="copyable">true attribute is copyable, false otherwise</param>
		public CopyableAttribute(bool copyable)
		{
			Copyable = copyable;
		}
	}

	/// <summary>
	/// Method for copying properties from one object to another
	/// </summary>
	public static class ObjectCopy
	{
		/// <summary>
		/// Copy properties from source to target, uses reflections to accomplish this.
		/// </summary>
		/// <param name="target">Target object for the copy operation</param>
		/// <param name="source">Source object for the copy operation</param>
		public static void Copy(object target, object source)
		{
			Type targettype = target.GetType();

			// this will copy properties, not fields...
			PropertyInfo[] properties = source.GetType().GetProperties();

			foreach (PropertyInfo propertyInfo in properties)
			{
				// by default we set to copyable
				bool copyable = true;

				object[] attributes = propertyInfo.GetCustomAttributes(typeof(CopyableAttribute), true);
				foreach (object attribute in attributes)
				{
					copyable = ((CopyableAttribute)attribute).Copyable;
				}

				// if copyable then proceed...
				if (copyable && propertyInfo.CanRead && propertyInfo.GetIndexParameters().Length == 0)
				{
					// check if the target object also have this named property...
					PropertyInfo targetProperty = targettype.GetProperty(propertyInfo.Name);

					// if this isn't there, then it's an error in the IO configuration..
					if (targetProperty == null)
					{
						throw new System.ArgumentException(string.Format("Property {0} not found in type {1}.", propertyInfo.Name, targettype.Name));
					}

					if (targetProperty.CanWrite && targetProperty.GetIndexParameters().Length == 0)
					{
						targetProperty.SetValue(target, propertyInfo.GetValue(source,null), null);
					}
				}
			}
		}
	}
}
