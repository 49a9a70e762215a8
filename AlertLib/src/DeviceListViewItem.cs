/*
 * Builds one list view row per device: the Id setter writes the id into the row's first column,
 * and each constructor chains to the id constructor before it appends sub items in column order,
 * either from a string array or from the device's latest readings.
 */
using System;
using AlertLib;
using System.Windows.Forms;

namespace AlertLib
{
    /// <summary>
    /// Represents an PDM device contained in a list view
    /// </summary>
    class DeviceListViewItem : ListViewItem
	{
        uint devid;
		public DeviceListViewItem()
			: base()
		{
		}
		public DeviceListViewItem(uint id)
			: base()
		{
			Id = id;
		}
		public DeviceListViewItem(uint id, String[] subitems)
			: this(id)
		{
			foreach(String str in subitems)
				SubItems.Add(str);
		}
		/// <summary>
		/// Both layouts append the name and then Tutc in seconds. CountRate adds dTutc and five
		/// rates, while Counts adds five raw counts. Both then end with the two RSSI values,
		/// temperature, Vcc and battery. The switch has no default, so any other style adds no sub
		/// items.
		/// </summary>
		public DeviceListViewItem(PDMdevice device, PDMdevice.LogStyle style)
			: this(device.Id)
		{
			switch (style)
			{
			case PDMdevice.LogStyle.CountRate:
					SubItems.Add(device.Name);
					SubItems.Add(String.Format("{0:0.0}", device.Counts.Tutc));
					SubItems.Add(String.Format("{0:0.0}", device.Counts.dTutc));
					for (int i = 1; i <= 5; i++)
						SubItems.Add(String.Format("{0:0.0}", device.Counts.Cr(i)));
					SubItems.Add(device.RSSIpdm.ToString());
					SubItems.Add(device.RSSIrm.ToString());
					SubItems.Add(String.Format("{0:0.0}", device.Thermo));
					SubItems.Add(String.Format("{0:0.00}", device.Vcc));
					SubItems.Add(String.Format("{0:0.00}", device.Batt9v0));
					break;
				case PDMdevice.LogStyle.Counts:
					SubItems.Add(device.Name);
					SubItems.Add(String.Format("{0:0.0}", device.Counts.Tutc));
					for (int i = 1; i <= 5; i++)
						SubItems.Add(device.Counts.C(i).ToString());
					SubItems.Add(device.RSSIpdm.ToString());
					SubItems.Add(device.RSSIrm.ToString());
					SubItems.Add(String.Format("{0:0.0}", device.Thermo));
					SubItems.Add(String.Format("{0:0.00}", device.Vcc));
					SubItems.Add(String.Format("{0:0.00}", device.Batt9v0));
					break;
			}
		}
		public uint Id
		{
			get { return devid; }
			set 
			{ 
				devid = value;
				this.Text = value.ToString(); 
			}
		}
    }
}
