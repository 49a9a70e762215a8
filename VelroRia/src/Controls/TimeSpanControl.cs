using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.GridEX.EditControls;
using Janus.Windows.GridEX;

namespace VelroRia.Controls
{
    /// <summary>
    /// Edits a TimeSpan as one whole-number count in the unit chosen by TimeInterval, and keeps
    /// Value and the base numeric value in step in both directions.
    /// </summary>
    public class TimeSpanControl : Janus.Windows.GridEX.EditControls.NumericEditBox
    {
        private IContainer components;

        public TimeSpanControl()
        {
            InitializeComponent();

            // The base edit box holds an Int32, which OnTextChanged reads back as the unit count.
            this.ValueType = NumericEditValueType.Int32;
        }
        /// <summary>
        /// This flag is set while SetValueControl writes the base value, so that OnTextChanged does
        /// not convert that write back into Value.
        /// </summary>
        private bool supressTextChanged_ = false;
        private TimeSpan value_;
        public TimeSpan Value
        {
            get { return value_; }
            set
            {
                // The check runs before storing, so a rejected span leaves value_ and the
                // displayed number unchanged.
                if (!allowNegativeTime_
                    && value.Ticks < 0)
                    throw new ArgumentOutOfRangeException("value", "Expect Value to represent a positive time span since the AllowNegativeTime property is set to false.");
                
                value_ = value;

                SetValueControl();
            }
        }

        private TimeInterval timeInterval_;
        public TimeInterval TimeInterval
        {
            get { return timeInterval_; }
            set { timeInterval_ = value; }
        }

        private bool allowNegativeTime_;
        public bool AllowNegativeTime
        {
            get { return allowNegativeTime_; }
            set { allowNegativeTime_ = value; }
        }

        private void SetValueControl()
        {
            supressTextChanged_ = true;
                // For a TimeInterval value not listed here, nothing is written and the box keeps
                // its old number.
                switch(TimeInterval)
                {
                    case TimeInterval.Seconds:
                        base.Value = this.value_.TotalSeconds;
                        break;
                    case TimeInterval.Minutes:
                    // Default is shown as minutes, matching the conversion in OnTextChanged.
                    case TimeInterval.Default:
                        base.Value = this.value_.TotalMinutes;
                        break;
                    case TimeInterval.Hours:
                        base.Value = this.value_.TotalHours;
                        break;
                    case TimeInterval.Days:
                        base.Value = this.value_.TotalDays;
                        break;
                }
            supressTextChanged_ = false;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            if (supressTextChanged_)
                return;

            // A base value that is not a boxed int counts as 0.
            int intVal = base.Value as int? ?? 0;
            if (!allowNegativeTime_
                && intVal < 0)
            {

                // When negatives are not allowed, the sign is dropped and the result is written
                // back to the box before conversion, so -5 becomes 5.
                intVal = Math.Abs(intVal);
                base.Value = intVal;
            }

            // If the count is beyond the TimeSpan range, the From call throws OverflowException,
            // and Value is clamped to MinValue or MaxValue according to the count's sign.
            try
            {
                // With Minutes, 90 becomes TimeSpan.FromMinutes(90), one hour thirty, and setting
                // Value then rewrites the box while the flag is set.
                switch (TimeInterval)
                {
                    case TimeInterval.Seconds:
                        Value = TimeSpan.FromSeconds(intVal);
                        break;
                    case TimeInterval.Minutes:
                    case TimeInterval.Default:
                        Value = TimeSpan.FromMinutes(intVal);
                        break;
                    case TimeInterval.Hours:
                        Value = TimeSpan.FromHours(intVal);
                        break;
                    case TimeInterval.Days:
                        Value = TimeSpan.FromDays(intVal);
                        break;
                }
            }
            catch (OverflowException)
            {
                // Throws OverflowException if value y0u are trying to assign exceeds Max Value of time.
                // We wont do much printing of error message and stuff.
                if (intVal < 0)
                    Value = TimeSpan.MinValue;
                else
                    Value = TimeSpan.MaxValue;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on an explicit Dispose, not from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the control's name and its default 60 by 20 size.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "TimeSpanControl";
            this.Size = new Size(60, 20);
            this.ResumeLayout(false);
        }

    }
}
