/*
 * A button that repeatedly raises Click while the left mouse button is held. Pressing starts a
 * timer that first fires after Delay milliseconds and then every Interval milliseconds. Releasing
 * the button or moving the pointer off it stops and discards the timer. The timer's
 * SynchronizingObject is the button, so ticks run on the UI thread.
 */
using System;
using System.ComponentModel;
using Janus.Windows.UI;
using System.Windows.Forms;
using Janus.Windows.EditControls;

namespace VelroRia.Controls
{

	public class RepeatButton : UIButton
	{
		private System.Timers.Timer timer_;
		private System.ComponentModel.IContainer components;
		private int delay_ = 1000;
		private int interval_ = 500;

		public RepeatButton()
		{
			InitializeComponent();
		}

		[Category("Behavior")]
		[Bindable(true)]
		[Description("Gets or sets the amount of time, in milliseconds, the RepeatButton waits while it is pressed before it starts repeating.")]
		public int Delay
		{
			get
			{
				return delay_;
			}
			set
			{
				// Zero and negative values throw.
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("value", "The Delay value must be greater than zero.");
				}
				delay_ = value;
			}
		}

		[Category("Behavior")]
		[Bindable(true)]
		[Description("Gets or sets the amount of time, in milliseconds, between repeats once repeating starts.")]
		public int Interval
		{
			get
			{
				return interval_;
			}
			set
			{
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("value", "The Interval value must be greater than zero.");
				}
				interval_ = value;
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left)
			{
				StartTimer();
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button == MouseButtons.Left)
			{
				StopTimer();
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			StopTimer();
		}

		/// <summary>
		/// Builds a new timer when none exists. It returns early when one is already running, so a
		/// repeated press does not restart the delay.
		/// </summary>
		private void StartTimer()
		{
			if (timer_ == null)
			{
				timer_ = new System.Timers.Timer();
				timer_.SynchronizingObject = this;
				timer_.Elapsed += new System.Timers.ElapsedEventHandler(OnTimeout);
			}
			else if (timer_.Enabled)
			{
				return;
			}

			timer_.Interval = this.Delay;
			timer_.Start();
		}

		/// <summary>
		/// Disposes the timer and clears the field, so the next press starts again with the full
		/// Delay.
		/// </summary>
		private void StopTimer()
		{
			if (timer_ != null)
			{
				timer_.Stop();
				timer_.Elapsed -= new System.Timers.ElapsedEventHandler(OnTimeout);
				timer_.Close();
				timer_ = null;
			}
		}

		/// <summary>
		/// A tick queued before StopTimer can still arrive afterwards; the null check drops it. The
		/// first tick switches the period from Delay to Interval.
		/// </summary>
		private void OnTimeout(object sender, System.Timers.ElapsedEventArgs e)
		{
			if (timer_ == null)
				return;

			double newInterval = this.Interval;

			if (timer_.Interval != newInterval)
			{
				timer_.Interval = newInterval;
			}

			OnClick(new EventArgs());
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

	}
}
