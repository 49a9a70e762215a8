/*
 * Draws a live, scrollable chart of one device's dose-rate readings and handles the mouse and
 * keyboard input that steers it. Readings arrive through the device list's DataChanged event or
 * AddChartSample and collect in the sample list. A timer advances scrolling, eases the displayed
 * value range and time span toward their targets, and invalidates the control so OnPaintBackground
 * redraws each tick. Painting computes the margin that the hit tests and the scale-bar and
 * smooth-box layout rely on, so those regions only match the screen after a paint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using VelroRia;

namespace AlertLib.DeviceViews {
	public class RateChartView  : System.Windows.Forms.UserControl
	{
		System.ComponentModel.IContainer components;
		System.Windows.Forms.Timer timer;
		/// <summary>
		/// Filters incoming device events to this one device and appears in the chart title.
		/// </summary>
		int                               pdmID;
		List<RateChartSample>             samples;																		// List holding samples
		float                             scrollPos;																  // Scroll in time
		float                             timeScale;																	// Amount of seconds the entire view (margin) is
		float                             curTimeScale;															// For easing in control
		DateTime                          lastUpdate;																// For scrolling calcs
		Point                             oldPos, mouseDownPos;												// To calculate the difference between mouse positions
		float                             scrollVel;																	// In seconds
		DateTime                          startTime;																	// When this whole widget was first started
		double                            maxValue;																		// Max value of the highest sample
		double                            curMax;																			// Eased range for the graph
		PDMdevices                        devices;																		// for incoming data events
		RectangleF                        margin;																		// Margin as defined by the width and height. Will keep the graph from getting outside this rectangle
		InterpolationMode                 interpolation;															// Line or cubic
		PDMdevices.DataChangedHandler     datachangedHandler;													// for incoming data events
		bool                              paused;																			// if true, graph will not scroll
		DateTime                          pauseTime;																	// at what time the pause was initiated
		float                             pausePos;																		// scroll position when the pause was initiated
		MouseAction                       currentAction;															// Which widget the mouse is interacting with. If none, then it's not interacting with anything

		public PDMdevices Devices {
			get { return devices; }
		}

		public float ScrollPos {						// Scroll position in time
			get { return scrollPos; }
			set { scrollPos = value; }
		}

		/// <summary>
		/// The setter writes the target span while the getter returns the eased value, so reading
		/// straight after a set still yields the old, partly eased span.
		/// </summary>
		public float TimeScale {
			get { return curTimeScale; }
			set { timeScale = value; }
		}

		public InterpolationMode Interpolation {
			get { return interpolation; }
			set { interpolation = value; }
		}

		/// <summary>
		/// Samples stay empty until ConnectDevices is called or AddChartSample is used.
		/// </summary>
		public RateChartView(int pdmID) : base() {
			InitializeComponent();
			this.pdmID   = pdmID;
			DoubleBuffered = true;
			samples			 = new List<RateChartSample>();
			timeScale		 = 30;
			// With a 30 second span this starts the left edge 15 seconds before now, so the live
			// moment sits in the middle of the view.
			scrollPos		 = -timeScale / 2;											// Default time scale is 30 seconds
			curTimeScale = 1;										// Start eased value at 1 instead of 0
			// Also acts as a marker: while maxValue still equals this exact number, the paint loop
			// raises it for any reading above its small threshold.
			maxValue		 = 100.0009994506836;										// Default max
			curMax       = maxValue;
			interpolation = InterpolationMode.Cubic;
			currentAction = MouseAction.None;
			paused        = false;
		}

		/// <summary>
		/// The delegate is kept in a field so DisconnectDevices can remove the same handler; a null
		/// list is stored but nothing is subscribed.
		/// </summary>
		public void ConnectDevices(PDMdevices devicelist) {
			devices = devicelist;
			datachangedHandler = new PDMdevices.DataChangedHandler(devices_DataChanged);
			if (devices != null) {
				devices.DataChanged += datachangedHandler;
			}
		}

		public void DisconnectDevices() {
			if (devices != null) {
				devices.DataChanged -= datachangedHandler;
			}
		}

		// Any change to the device list, should call this, and we create a new sample to show in the graph
		void devices_DataChanged(object sender, PDMdevices.DataChangedArgs e) {
			// Several views can share one device list, so events for other ids are ignored.
			if (e.Id != pdmID) 
				return;						// Only care about our device being updated. Can be joined to more than one RateChartView

			switch (e.DeviceEvent) {
				case PDMdevices.DeviceEvent.Data: {
					PDMdevice dev = ((PDMdevices)sender).Find(e.Id);
					if (dev != null)
						samples.Add(new RateChartSample(dev.DoseRateConverter(), DateTime.Now));
					break;
				}
				case PDMdevices.DeviceEvent.DeviceRemoved: {
					break;
				}
			}
		}

		/// <summary>
		/// Sorting after each add keeps the list in time order through RateChartSample.CompareTo.
		/// </summary>
		public void AddChartSample(RateChartSample sample) {
			samples.Add(sample);
			samples.Sort();
		}

		protected override void OnPaintBackground(PaintEventArgs e) {
			SizeF center = new SizeF(ClientSize.Width/2.0F, ClientSize.Height/2.0F);
			// The margin is inset 10% on each side; a 500x300 client gives a chart area at (50,30)
			// sized 400x240.
			SizeF offsetSize = new SizeF((float)ClientSize.Width * 0.1f, (float)ClientSize.Height * 0.1f);		// Offset margin in pixels
			margin = new RectangleF(new PointF(offsetSize.Width, offsetSize.Height), new SizeF((float)ClientSize.Width-offsetSize.Width*2, (float)ClientSize.Height-offsetSize.Height*2));
			Color lineColor = Color.FromArgb(200, 56, 69, 255);
			Graphics gfx = e.Graphics;
			Pen pen = new Pen(ForeColor);
			Pen linepen = new Pen(lineColor, 1.25f);
			// Font sizes scale with the client height so labels grow and shrink with the control.
			Font font = new Font("Tahoma", (float)ClientSize.Height*0.02f);
			Font lilFont = new Font("Tahoma", (float)ClientSize.Height*0.015f);
			Font bigfont = new Font("Tahoma", (float)ClientSize.Height*0.045f);
			linepen.DashStyle = DashStyle.Dash;
			linepen.Color = Color.FromArgb(255, lineColor);
			gfx.CompositingQuality = CompositingQuality.HighQuality;
			gfx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			gfx.Clear(BackColor);
			// Title
			string title = String.Format("Live Dose Rate for PDM {0}", pdmID);
			SizeF titlesize = gfx.MeasureString(title, bigfont);
			// The title is drawn twice, first one pixel lower and right in translucent black, to
			// give it a shadow.
			gfx.DrawString(title, bigfont, new SolidBrush(Color.FromArgb(100, 0, 0, 0)), new PointF(center.Width-titlesize.Width/2+1, 5));
			gfx.DrawString(title, bigfont, new SolidBrush(ForeColor), new PointF(center.Width-titlesize.Width/2, 4));
			gfx.SmoothingMode = SmoothingMode.HighSpeed;
			// Draws the scale bar and smooth box before the axes, using the margin computed above.
			DrawControlBars(gfx, lilFont);
			// Lines
			gfx.DrawLine(pen, new PointF(margin.Left - 6, margin.Top), new PointF(margin.Right + 6, margin.Top));
			gfx.DrawLine(pen, new PointF(margin.Left - 6, margin.Bottom), new PointF(margin.Right + 6, margin.Bottom));
			gfx.DrawLine(pen, new PointF(margin.Left, margin.Top - 6), new PointF(margin.Left, margin.Bottom + 6));
			gfx.DrawLine(pen, new PointF(margin.Right, margin.Top - 6), new PointF(margin.Right, margin.Bottom + 6));
			int heightStep = 0;
			// Sixteen ticks down the value axis, with a longer tick and a label on every fourth
			// one.
			for (float y = margin.Top; y < margin.Bottom; y += margin.Height/16) {
				float length = 3;
				if (heightStep % 4 == 0)
					length *= 2;
				gfx.DrawLine(pen, new PointF(margin.Left - length, y), new PointF(margin.Left + length, y));

				if (heightStep % 4 == 0) {
					// Labels run from the top down as fractions of curMax: with curMax 100 they
					// read 100.0, 75.0, 50.0 and 25.0; the bottom is never labelled because the
					// loop stops before it.
					string num = (curMax - heightStep * (curMax / 16)).ToString("N1");
					SizeF numberSizeF = gfx.MeasureString(num, font);
					gfx.DrawString(num, font, Brushes.Black, new PointF(margin.Left - numberSizeF.Width - 5, y-numberSizeF.Height/2));
				}
				heightStep++;
			}

			// time
			DateTime now = DateTime.Now;
			TimeSpan timesince = now.Subtract(startTime);
			// Seconds since the widget loaded, shifted by the scroll offset. While paused, the
			// time and scroll position stored at the pause are used instead.
			float sinceStart = (float)timesince.TotalSeconds + scrollPos;
			if (paused)
				sinceStart = (float)pauseTime.Subtract(startTime).TotalSeconds + pausePos;
			// Pixel shift of the tick grid within a four-second block: with sinceStart 10.5, width
			// 400 and TimeScale 30 it is 2.5 * 13.33, about 33 pixels.
			float scrolloffset = (sinceStart % 4) * ((float)margin.Width / TimeScale);
			SizeF size = margin.Size;
			// The clip spans the margin width but the full client height, so the time labels below
			// the axis stay visible while the grid cannot spill sideways.
			size.Height = ClientSize.Height;
			RectangleF drawingRect = new RectangleF(margin.Location, size);
			int intsecs = (int)sinceStart;
			// Rounds down to a multiple of four so labelled ticks fall on whole four-second marks;
			// 10.5 gives 8.
			intsecs = (intsecs / 4) * 4;
			// The wall-clock time at the left edge of the chart, used to place samples and the
			// current-time arrow.
			DateTime newStartTime = startTime.Add(TimeSpan.FromSeconds(sinceStart));
			gfx.SetClip(drawingRect);
			heightStep = 0;
			bool showNextTimestamp = true;
			// Steps one second per tick, starting left of the margin by the scroll offset so ticks
			// move smoothly as time passes.
			for (float x = margin.Left-scrolloffset; x < margin.Right; x += (float)margin.Width / TimeScale) {
				float length = 3;
				if (heightStep % 4 == 0)
					length *= 2;
				if (heightStep % 4 != 0) {
					pen.Color = Color.FromArgb(50, ForeColor);
					gfx.DrawLine(pen, new PointF(x, margin.Top), new PointF(x, margin.Bottom));
					pen.Color = ForeColor;
				}
				gfx.DrawLine(pen, new PointF(x, margin.Bottom - length), new PointF(x, margin.Bottom + length));

				if (heightStep % 4 == 0) {
					// Tick heightStep lies heightStep seconds after intsecs, so labels count up
					// from the rounded block start.
					int curcount = intsecs + heightStep;
					DateTime newTime = startTime.Add(TimeSpan.FromSeconds(curcount));
					string text = null;
					text = $"{(newTime.Hour < 10 ? "0" : String.Empty)}{newTime.Hour.ToString()}:{(newTime.Minute < 10 ? "0" : String.Empty)}{newTime.Minute.ToString()}:{(newTime.Second < 10 ? "0" : String.Empty)}{newTime.Second.ToString()}";
					
					SizeF numberSizeF = gfx.MeasureString(text, font);
					
					// When a label is wider than the four-second spacing, labels that would start
					// left of the margin are hidden.
					if (numberSizeF.Width > margin.Width/TimeScale*4) showNextTimestamp = (x - numberSizeF.Width / 2) > margin.Left;
					
					if (showNextTimestamp)
						gfx.DrawString(text, lilFont, pen.Brush, new PointF(x - numberSizeF.Width / 2, margin.Bottom + 8));

					pen.Color = Color.FromArgb(100, ForeColor);
					gfx.DrawLine(pen, new PointF(x, margin.Top), new PointF(x, margin.Bottom));
					pen.Color = ForeColor;
				}
				heightStep++;
			}

			// if there's an arrow indicating the current time, in view draw it
			if (TimeScale > 5) {
				TimeSpan timeoffStartTime = DateTime.Now.Subtract(newStartTime);
				// Converts seconds since the left edge into pixels, the same mapping the samples
				// use.
				float posOnScreen = margin.Left + (float)timeoffStartTime.TotalSeconds * ((float)margin.Width / TimeScale);
				var arrowpen = new Pen(Color.FromArgb(170, 0, 158, 73));
				arrowpen.Width = 2;
				arrowpen.EndCap = LineCap.ArrowAnchor;
				arrowpen.DashStyle = DashStyle.Dot;
				gfx.DrawLine(arrowpen, posOnScreen, margin.Top, posOnScreen, margin.Bottom);
				// When now lies off screen, an arrow image below the axis points toward it; the
				// clip is widened to the whole client for the image and then restored.
				if (posOnScreen < margin.Left) {
					var oldClip = gfx.Clip;
					gfx.SetClip(ClientRectangle);
					gfx.DrawImageUnscaled(Properties.Resources.livechart_left, new Point((int)margin.Left, (int)margin.Bottom + 10));
					gfx.SetClip(oldClip, CombineMode.Replace);
				} else if (posOnScreen > margin.Right) {
					var oldClip = gfx.Clip;
					gfx.SetClip(ClientRectangle);
					gfx.DrawImageUnscaled(Properties.Resources.livechart_right, new Point((int)margin.Right-Properties.Resources.livechart_right.Width, (int)margin.Bottom + 10));
					gfx.SetClip(oldClip, CombineMode.Replace);
				}
			}

			// Draw samples
			gfx.SmoothingMode = SmoothingMode.AntiAlias;

			List<PointF> points = new List<PointF>();
			// From here drawing is clipped to the chart area itself.
			gfx.SetClip(margin);


			if (samples.Count == 0) return;

			// Hurry and find the first sample thats in view, as only those are going to be drawn. Can't optimize this anymore, because it's not sorted based on time
			int firstInView = 0;
			// Searches the whole list for an entry just before the left edge, so the drawn line
			// can enter the view from outside it.
			for (int i = 0; i < samples.Count; i++) {
				if (samples[i].Time > samples[firstInView].Time && 
						samples[i].Time < newStartTime) {
					firstInView = i - 1;
				}
			}

			if (firstInView < 0) firstInView = 0;

			PointF oldpoint = new PointF();
			bool lastsampleSeen = false;
			for (int i = firstInView; i < samples.Count; i++) {
				double val = samples[i].Value;
				// The range grows to 1.5 times any reading above it, e.g. a reading of 200 sets
				// 300; curMax then eases toward it in timer_Tick.
				if (val > maxValue || (maxValue == 100.0009994506836 && val > 0.05000000074505806)) {
					maxValue = val * 1.5;
				}
				TimeSpan timesincestart = samples[i].Time.Subtract(newStartTime);
				float posOnScreen = margin.Left + (float)timesincestart.TotalSeconds * ((float)margin.Width / TimeScale);
				// Values map from curMax at the top of the margin down to 0 at the bottom.
				float graphval = margin.Bottom - (float)(val / curMax) * margin.Height;
				PointF point = new PointF(posOnScreen, graphval);
				points.Add(point);
				gfx.DrawLine(linepen, new PointF(posOnScreen, margin.Bottom), point);
				// Linear mode fills the area under each pair of points and draws the straight line
				// between them as it goes.
				if (interpolation == InterpolationMode.Linear && i > 0) {
					PointF[] pos = new PointF[4];
					pos[0] = oldpoint;
					pos[1] = point;
					pos[2] = new PointF(point.X, margin.Bottom);
					pos[3] = new PointF(oldpoint.X, margin.Bottom);
					gfx.FillPolygon(new SolidBrush(lineColor), pos);
					gfx.DrawLine(linepen, oldpoint, point);
				}
				oldpoint = point;

				// One sample past the right edge is still added so the line runs off the edge, and
				// then the loop stops.
				if (lastsampleSeen == true)
					break;

				if (posOnScreen > margin.Right) 
					lastsampleSeen = true;
			}

			// Cubic mode builds a single path: down from the bottom to the first point, eight
			// curve segments per pair of points, then back down to the bottom.
			if (interpolation == InterpolationMode.Cubic && points.Count > 1) {
				GraphicsPath path = new GraphicsPath();
				path.AddLine(new PointF(points[0].X, margin.Bottom), points[0]);
				for (int i = 0; i < points.Count-1; i++ ) {
					// Neighbour indices are clamped at the ends, so the first and last pairs reuse
					// their edge points as the missing neighbours.
					double p0 = points[(i > 0 ? i - 1 : 0)].Y;
					double p1 = points[i].Y;
					double p2 = points[(i < points.Count-1 ? i + 1 : i)].Y;
					double p3 = points[(i < points.Count - 2 ? i + 2 : (i < (points.Count-1) ? i + 1 : i))].Y;
					float steps = 0.125f;
					float step = 0;
					// X moves linearly while Y follows the cubic, in steps of an eighth between
					// neighbouring points.
					while (step < 1) {
						PointF p = new PointF((float)Interpolate(points[i].X, points[i + 1].X, step),
							(float)CubicInterpolate(p0, p1, p2, p3, step));
						PointF r = new PointF((float)Interpolate(points[i].X, points[i + 1].X, step + steps),
							(float)CubicInterpolate(p0, p1, p2, p3, step + steps));
						path.AddLine(p, r);
						step += steps;
					}
				}
				path.AddLine(oldpoint, new PointF(points[points.Count - 1].X, margin.Bottom));
				gfx.FillPath(new SolidBrush(lineColor), path);
				gfx.DrawPath(linepen, path);
			}

			// draw to the newest point, that we got
			double endval = samples[samples.Count-1].Value;
			var otimesincestart = samples[samples.Count-1].Time.Subtract(newStartTime);
			float oposOnScreen = margin.Left + (float)otimesincestart.TotalSeconds * ((float)margin.Width / TimeScale);
			PointF opoint = new PointF(oposOnScreen, (margin.Bottom - (float)(endval / curMax) * margin.Height));
			// A NaN height, as from 0/0 when both the reading and curMax are zero, skips this
			// line.
			if (!Single.IsNaN(opoint.Y)) {
				gfx.DrawLine(linepen, opoint, new PointF(margin.Right, oldpoint.Y));
			}
		}

		// Bars to the right of the time margin
		void DrawControlBars(Graphics gfx, Font font) {
			// The bar fills from the bottom in proportion to timeScale out of 120 seconds, e.g. 30
			// fills a quarter.
			RectangleF landscape = GetScaleBar();
			RectangleF rect = landscape;
			rect.Height = rect.Height * (timeScale / 120f);
			rect.Y = landscape.Bottom - rect.Height;
			LinearGradientBrush backShade = new LinearGradientBrush(new PointF(landscape.Right, landscape.Top), landscape.Location, Color.FromArgb(0, 158, 73), Color.FromArgb(140, 214, 0));
			rect.Width -= 1;
			rect.Height -= 1;
			gfx.FillRectangle(backShade, rect);
			gfx.DrawRectangle(Pens.Black, FloatRectToRect(GetScaleBar()));

			string txt = "Scale";
			SizeF size = gfx.MeasureString(txt, font);
			gfx.DrawString(txt, font, Brushes.Black, new PointF(landscape.X+landscape.Width/2-size.Width/2, landscape.Top-size.Height-2));
			txt = timeScale.ToString("N0");
			size = gfx.MeasureString(txt, font);
			gfx.DrawString(txt, font, Brushes.Black, new PointF(landscape.X + landscape.Width / 2 - size.Width / 2, landscape.Bottom + 2));

			// Smooth button
			RectangleF smooth = GetSmoothBox();
			// The box is filled while smooth curves are on, so it shows the current mode.
			if (Interpolation == InterpolationMode.Cubic)
				gfx.FillRectangle(new SolidBrush(Color.FromArgb(140, 214, 0)), FloatRectToRect(smooth));
			txt = "Smooth\ncurve";
			size = gfx.MeasureString(txt, font);
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			gfx.DrawString(txt, font, Brushes.Black, new PointF(smooth.X +smooth.Width/2, smooth.Bottom + 2), format);
			gfx.DrawRectangle(Pens.Black, FloatRectToRect(smooth));
		}
		
		//	notes:			Helper function
		bool HitTest(Rectangle rect, Point pos) {
			// Strict comparisons leave pixels on the rectangle's edge outside it.
			return pos.X > rect.Left && pos.X < rect.Right && pos.Y > rect.Top && pos.Y < rect.Bottom;
		}

		RectangleF GetSmoothBox() {
			// The strip right of the chart, from margin.Right to the client edge and as tall as
			// the margin.
			RectangleF outerRect = new RectangleF(new PointF(margin.Right, margin.Top), new SizeF(ClientSize.Width-margin.Right, margin.Height));
			RectangleF landscape = GetScaleBar();

			float size = outerRect.Width / 8;
			float width = outerRect.Width / 4;
			// A square a quarter of the strip width, centred like the scale bar and placed below
			// it.
			return new RectangleF(new PointF(margin.Right + outerRect.Width / 2 - size, margin.Top + (landscape.Bottom + 32)), new SizeF(width, width));
		}

		RectangleF GetScaleBar() {
			RectangleF outerRect = new RectangleF(new PointF(margin.Right, margin.Top), new SizeF(ClientSize.Width-margin.Right, margin.Height));
			float size = outerRect.Width / 8;
			// The bar is a quarter of the strip width, centred, starting 1/32 of the margin height
			// below its top and a third of it tall.
			return new RectangleF(new PointF(margin.Right + outerRect.Width / 2 - size, margin.Top+outerRect.Height/32), new SizeF(width: outerRect.Width / 4, height: outerRect.Height / 3));
		}

		public Rectangle FloatRectToRect(RectangleF rect) {
			return new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
		}

		// Sets the start time of the graph
		void RateChartView_Load(object sender, EventArgs e) {
			startTime = lastUpdate = DateTime.Now;
		}

		// Interpolates between 2 values with parameter t
		double Interpolate(double y1, double y2, double t) {
			return (1 - t) * y1 + t * y2;
		}

		/// <summary>
		/// The polynomial equals y1 at mu 0 and y2 at mu 1, with y0 and y3 shaping the slope
		/// between them.
		/// </summary>
		double CubicInterpolate(double y0, double y1, double y2, double y3, double mu) {
			double mu2 = mu * mu;
			double a0, a1, a2, a3;
			a0 = y3 - y2 - y0 + y1;
			a1 = y0 - y1 - a0;
			a2 = y2 - y0;
			a3 = y1;
			return (a0 * mu * mu2 + a1 * mu2 + a2 * mu + a3);
		}

		// Timer is the main loop, that makes sure eased values are interpolated to the target value, and acceleration etc.
		void timer_Tick(object sender, EventArgs e) {
			// Runs on every tick, so the drag velocity keeps scrolling after the mouse lets go and
			// fades by 10% per tick.
			scrollPos += scrollVel;																						// Update postion
			scrollVel *= 0.9f;																								// Damping for elastic effect
			// Each eased value moves a fixed fraction of its remaining gap per tick; curMax 100
			// heading for 300 is about 120 after one tick.
			curMax = Interpolate(curMax, maxValue, 0.10000000149011612);
			curTimeScale = (float)Interpolate(curTimeScale, timeScale, 0.07999999821186066);
			lastUpdate = DateTime.Now;
			Invalidate();																											// Please call OnPaintBackground
		}

		// Mouse down
		void RateChartView_MouseDown(object sender, MouseEventArgs e) {
			Point point = new Point(e.X, e.Y);
			mouseDownPos = point;
			oldPos = point;

			// Regions are tried in order: chart area to scroll, scale bar to resize, smooth box to
			// toggle the drawing mode.
			if (HitTest(FloatRectToRect(margin), point)) {
				currentAction = MouseAction.Scrolling;
				scrollPos += e.Delta;
			} else if (HitTest(FloatRectToRect(GetScaleBar()), point)) {
				currentAction = MouseAction.SettingScale;
				// Applies the scale at the click position at once, without waiting for the mouse
				// to move.
				RateChartView_MouseMove(this, e);
			} else if (HitTest(FloatRectToRect(GetSmoothBox()), mouseDownPos)) {
				switch (Interpolation) {
					case InterpolationMode.Cubic: {
							Interpolation = InterpolationMode.Linear;
							break;
						}
					case InterpolationMode.Linear: {
							Interpolation = InterpolationMode.Cubic;
							break;
						}
					default: {
							Interpolation = InterpolationMode.Linear;
							break;
						}
				}
			}
		}
		void RateChartView_MouseMove(object sender, MouseEventArgs e) {
			if (HitTest(FloatRectToRect(margin), new Point(e.X, e.Y)))
				scrollPos += e.Delta;

			switch (currentAction) {
				case MouseAction.Scrolling: {

						// The drag distance is turned into seconds: dragging 40 pixels left at 400
						// pixels per 30 seconds gives 3 seconds per tick.
						scrollVel = (oldPos.X - e.X) / (margin.Width / timeScale);
						break;
					}
				case MouseAction.SettingScale: {
						// Height above the bar bottom maps to 0 to 120 seconds; 25 pixels up a
						// 100-pixel bar gives 30 seconds.
						TimeScale = 120 * (float)((GetScaleBar().Bottom - e.Y) / GetScaleBar().Height);
						// Reads the field set on the previous line and clamps it to between 5 and
						// 120 seconds.
						TimeScale = Math.Max(5, Math.Min(timeScale, 120));
						break;
					}
			}
			// Stored so the next move measures its drag from this position.
			oldPos = new Point(e.X, e.Y);
		}

		void RateChartView_MouseUp(object sender, MouseEventArgs e) {
			currentAction = MouseAction.None;
		}
		// On a click, maybe we just need to scroll to a certain point instead of dragging
		void RateChartView_MouseClick(object sender, MouseEventArgs e) {
			scrollPos += e.Delta;
		}

		void RateChartView_KeyPress(object sender, KeyPressEventArgs e) {
			// Only the space bar toggles the pause.
			if (e.KeyChar != ' ')
				return;
			if (paused)
				paused = false;
			else {
				paused = true;
				pauseTime = DateTime.Now;
				// Painting uses this time and scroll position while paused, so the view stays
				// still even though the timer keeps changing scrollPos.
				pausePos = scrollPos;
			}

		}

		enum MouseAction {
			None,
			Scrolling,
			SettingScale
		}

		public enum InterpolationMode {
			Linear,
			Cubic
		}

		/// <summary>
		/// Also unsubscribes from the device list's DataChanged event.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
			DisconnectDevices();
		}

		/// <summary>
		/// Creates the 1 ms repaint timer, which starts enabled, and wires the load, mouse and key
		/// handlers.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			this.timer.Enabled = true;
			this.timer.Interval = 1;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "RateChartView";
			this.Load += new System.EventHandler(this.RateChartView_Load);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RateChartView_MouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.RateChartView_MouseMove);
			this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.RateChartView_MouseClick);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.RateChartView_KeyPress);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.RateChartView_MouseUp);
			this.ResumeLayout(false);

		}
	}
}
