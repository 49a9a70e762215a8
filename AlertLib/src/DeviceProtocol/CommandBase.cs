/*
 * Base for command classes that name themselves as T, so each helper can pass the concrete type to
 * FrameHandler, which reads T's MainCommandAttribute to address the frame. Set and Get forward to
 * FrameHandler over Socket, and the one-argument Get can instead answer from the PDM's recorded
 * responses.
 */
using System;
using AlertLib.RealPDM;

namespace AlertLib.DeviceProtocol
{
	public class CommandBase<T>
		where T : CommandBase<T>
	{
		private DeviceSocket socket;
		private RealPDM.RealPDM pdm;

		public DeviceSocket Socket { get { return socket; } set { socket = value; } }
		public RealPDM.RealPDM PDM { get { return pdm; } set { pdm = value; } }
		/// <summary>
		/// Looks up T's attribute on every access, counting inherited ones. Throws
		/// ArgumentException when T has none.
		/// </summary>
		public static ApplicationCommandFrame.MainCommand MainCommand
		{
			get
			{
				object[] mainCommandAttributes = typeof(T).GetCustomAttributes(typeof(MainCommandAttribute), true);

				if (mainCommandAttributes.Length == 0)
					throw new ArgumentException(string.Format("The type {0} is lacking a MainCommandAttribute.", typeof(T).Name));

				return (mainCommandAttributes[0] as MainCommandAttribute).MainCommand;
			}
		}

		public CommandBase(DeviceSocket socket)
		{
			this.socket = socket;
		}

		protected bool Set(ApplicationCommandFrame.SubCommand subCommand)
		{
			return FrameHandler.Set<T>(Socket, subCommand);
		}

		protected bool Set<TX>(ApplicationCommandFrame.SubCommand subCommand, TX txValue) where TX : new()
		{
			return FrameHandler.Set<T, TX>(Socket, subCommand, txValue);
		}

		protected RX Set<TX, RX>(ApplicationCommandFrame.SubCommand subCommand, TX txValue) where TX : new() where RX : new()
		{
			return FrameHandler.Set<T, TX, RX>(Socket, subCommand, txValue);
		}

		protected RX Set<RX>(ApplicationCommandFrame.SubCommand subCommand) where RX : new()
		{
			return FrameHandler.Set<T, RX>(Socket, subCommand);
		}

		/// <summary>
		/// With no PDM this always queries the device. With a PDM, the last recorded response for
		/// this main and sub command is returned only when at least one exists and EnableCache is
		/// on. Otherwise the device is queried.
		/// </summary>
		protected RX Get<RX>(ApplicationCommandFrame.SubCommand subCommand) where RX : new()
		{
			if (pdm == null)
			{
				return FrameHandler.Get<T, RX>(Socket, subCommand);
			}

			// If a PDM is set, search the RealPDM record for cached responses and return the most recent
			RecordEntryCollection responses = pdm.Record.Header.RecordEntries.GetDosimeterCommand(MainCommand, subCommand);

			if (responses.Count > 0 && pdm.EnableCache)
			{
				return (responses[responses.Count - 1] as CommandRecordEntry<T, RX>).Response;
			}

			return FrameHandler.Get<T, RX>(Socket, subCommand);
		}

		/// <summary>
		/// The type arguments here are RX then TX, the reverse of FrameHandler.Get.
		/// </summary>
		protected RX Get<RX, TX>(ApplicationCommandFrame.SubCommand subCommand, TX txValue) where RX : new() where TX : new()
		{
			return FrameHandler.Get<T, TX, RX>(Socket, subCommand, txValue);
		}
	}
}
