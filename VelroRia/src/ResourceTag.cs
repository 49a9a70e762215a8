using System;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.ObjectModel;

namespace VelroRia
{

	public class ResourceTagException : Exception
	{
		Control control;

		public Control Control
		{
			get { return control; }
			set { control = value; }
		}
		PropertyInfo resourceProperty;

		public PropertyInfo ResourceProperty
		{
			get { return resourceProperty; }
			set { resourceProperty = value; }
		}

		public ResourceTagException()
			: base()
		{
		}

		public ResourceTagException(string message)
			: base(message)
		{
		}

		public ResourceTagException(string message, Control control, PropertyInfo resourceProperty)
			: base(message)
		{
			this.control = control;
			this.resourceProperty = resourceProperty;
		}
	}

	
	/// <summary>
	/// Reads properties of T whose names contain '_'. The part before the first '_' lists tag names
	/// separated by '0', and the part after it names the control property to set.
	/// </summary>
	public class ResourceTagMapper<T>
	{
		System.Type type = typeof(T);

		Collection<PropertyInfo> resourcePropertyInfos = new Collection<PropertyInfo>();

		public ResourceTagMapper()
		{
			foreach (PropertyInfo pi in type.GetProperties())
			{
				if (pi.Name.Contains("_"))	// Resource property
				{
					resourcePropertyInfos.Add(pi);
				}
			}
		}

		/// <summary>
		/// Checks if a control is active in a designer
		/// </summary>
		/// <param name="ctrl">The control to check</param>
		/// <returns>true => The control is in design mode, false => Control not in design mode</returns>
		public static bool IsDesignerHosted(Control ctrl)
		{
			// Walks up the parents. The first control without a Site ends the walk with false.
			while (ctrl != null)
			{
				if (ctrl.Site == null)
				{
					return false;
				}
				if (ctrl.Site.DesignMode)
				{
					return true;
				}

				ctrl = ctrl.Parent;
			}
			return false;
		}

		/// <summary>
		/// Read all resrouce properties and find a matching tag
		/// </summary>
		/// <param name="tagString">The strings to serach for</param>
		/// <returns>The text for the tag</returns>
		public string GetTextForTag(string tagString)
		{
			string[] tags = tagString.Split(',');

			if (tags.Length == 0)
			{
				return "[x]";	// Not found
			}

			foreach (PropertyInfo pi in resourcePropertyInfos)
			{
				// For example, "Ok0Yes_Text" answers the tags "Ok" or "Yes". Because '0' is the
				// separator, a tag name can never itself contain '0'.
				string[] str = pi.Name.Split('_')[0].Split('0');

				foreach (string tag in tags)
				{
					string tagCompare = tag.Trim();

					foreach (string t in str)
					{
						if (tagCompare == t)
						{
							// Properties are read as static. The first matching property in
							// reflection order wins, and a value that is not a string throws here.
							return (string)pi.GetValue(null, null);
						}
					}
				}
			}

			return "[x]";	// Not found
		}

		/// <summary>
		/// Starts a recusive bunch of map controls
		/// </summary>
		/// <param name="rootControl">The control to start with</param>
		public void MapControlTree(Control rootControl)
		{
			// The parent is mapped before its children.
			MapControl(rootControl);

			foreach (Control c in rootControl.Controls)
			{
				// Recusive call for all 
				MapControlTree(c);
			}
		}

		/// <summary>
		/// Map the controls tag to the correct resource property
		/// </summary>
		/// <param name="control">Control to map</param>
		public void MapControl(Control control)
		{
			// Controls whose Tag is not a string are left untouched.
			if (control.Tag as string == null)
			{
				return;	// Skip unless string
			}

			if (ResourceTagMapper<T>.IsDesignerHosted(control))
			{
				return; // Don't do anything when in a designer
			}
			
			// Parse the tag, example: "Size28,Size0,Size[0=XL=Left]"
			string[] controlTags = ((string)control.Tag).Split(',');

			// if the properties of the resoruce are like of type Size28_Width, iterate for all of those properties
			foreach (PropertyInfo resourcePi in resourcePropertyInfos)
			{
				// Split eachproperty into name and property, 'Size28_Width' should be split into 'Size28' and 'Width'
				string[] resourceProps = resourcePi.Name.Split('_');

				// Split the tag names just in case one property maps to more than one tag
				string[] resourceNames = resourceProps[0].Split('0');

				if (controlTags.Length == 0)
				{
					continue;
				}

				// First find a matching tag
				bool tagMatch = false;
				foreach (string tag in controlTags)
				{
					string tagCompare = tag.Trim();

					foreach (string t in resourceNames)
					{
						if (tagCompare == t)
						{
							tagMatch = true;
							break;
						}
					}
				}

				if (tagMatch)
				{
					// Find a matching control property, if it returns null it's enough to just ignore them
					PropertyInfo assignProperty = null;
					foreach (PropertyInfo ctrlPi in control.GetType().GetProperties())
					{
						// Only the text between the first and second '_' is used as the control
						// property name.
						if (ctrlPi.Name == resourceProps[1])
						{
							assignProperty = ctrlPi;
							break;
						}
					}

					// Found a matching control property, assign the value
					if (assignProperty != null)
					{
						// The value type must fit the control property, or SetValue throws. Later
						// matching resource properties overwrite earlier ones.
						assignProperty.SetValue(control, resourcePi.GetValue(null, null), null);
					}
				}
			}
		}
	}
}
