/*
 * Tags a command class with its main command code, which CommandBase and FrameHandler read by
 * reflection.
 */
using System;

namespace AlertLib.DeviceProtocol
{
	[AttributeUsage(AttributeTargets.Class)]
	public class MainCommandAttribute : Attribute
	{
		public readonly ApplicationCommandFrame.MainCommand MainCommand;

		public MainCommandAttribute(ApplicationCommandFrame.MainCommand mainCommand)
		{
			MainCommand = mainCommand;
		}

	}
}
