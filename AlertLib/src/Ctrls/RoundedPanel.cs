/*
 * Draws a panel with rounded corners. The four corners come from a pre-rendered circle cut into
 * quarter images, and the straight parts are filled and outlined at paint time. GenerateImages
 * rebuilds those corner images and is called from the setters that change radius, border, color or
 * shadow, so painting uses images that match the current settings. OnPaintBackground first
 * repaints the parent and sibling controls under this one so the area outside the rounded shape
 * shows them, then fills the straight parts and draws the corner images on top. Margin, derived
 * from border width and shadow size, insets all of this from the control edge.
 */
using System ;
using System.Windows.Forms ;
using System.Drawing ;
using System.Drawing.Drawing2D ;
using System.Drawing.Text ;
using System.Drawing.Imaging ;
using System.ComponentModel ;
using System.Drawing.Design ;
using Janus.Windows.Common ;

namespace AlertLib.Ctrls {
	/// <summary>
	/// Hosts child controls through ScrollableControl and IContainerControl; ISupportVisualStyles
	/// supplies the ColorScheme and VisualStyleManager members.
	/// </summary>
	public class RoundedPanel : ScrollableControl, IContainerControl, ISupportVisualStyles
	{	
		private string colorScheme ;
		
		/// <summary>
		/// The enum value is the array slot in edgeImages used by both GenerateImages and
		/// OnPaintBackground.
		/// </summary>
		protected enum PanelEdge { TopLeft, TopRight, BottomLeft,BottomRight } ;
		public enum Shadow { None, Raised, Lowered } ;
		[Category("Appearance")]
		public int Radius
		{
			get { return(radius) ; }
			// The radius sets the size of the corner images and of MinimumSize, so the images are
			// rebuilt at once.
			set { radius = value ; GenerateImages() ; }
		}
		[Category("Border")]
		public DashStyle DashStyle
		{
			get { return(border.DashStyle) ; }
			set { border.DashStyle = value ; GenerateImages() ; }
		}
		private Color borderColor = Color.DimGray ;
		[Category("Border")]
		public Color BorderColor { 
			// With a VisualStyleManager the color comes from its default scheme, and writes are
			// ignored.
			get { if (VisualStyleManager != null) {
				  	return VisualStyleManager.ColorSchemes[VisualStyleManager.DefaultColorScheme].ControlDarkColor ;
				  }
				  else { return borderColor ; }}
			// Also copies the value into border, because the border pen is built from
			// border.Color, not from borderColor.
			set { if (VisualStyleManager == null) { borderColor = value ; border.Color = value ; GenerateImages() ; } }
		}
		[Category("Border")]
		public float BorderWidth
		{
			get { return(border.Width) ; }
			set { border.Width = value ; GenerateImages() ; }
		}

		private int radius = 10;
		/// <summary>
		/// Corner images indexed by PanelEdge; each GenerateImages call replaces all six slots with
		/// new bitmaps.
		/// </summary>
		private Image[] edgeImages = new Image[6] ;
		/// <summary>
		/// Source of the pen for every straight border line and the corner outline; DashStyle,
		/// BorderColor and BorderWidth write through to it.
		/// </summary>
		private PanelBorderStyle border = new PanelBorderStyle(DashStyle.Solid, Color.Black, 1) ;
		private Image watermarkImage ;

		[Category("Appearance")]
		public Image WatermarkImage { get { return(watermarkImage) ; } set { watermarkImage = value ; } }
		private Shadow shadowType ;
		[Category("Appearance")]
		public Shadow ShadowType { get { return(shadowType) ; } set { shadowType = value ; GenerateImages() ; Invalidate() ; } }
		private int shadowSize = 5 ;
		[Category("Appearance")]
		public int ShadowSize { get { return(shadowSize) ; } set { shadowSize = value ; GenerateImages() ; Invalidate() ; } }
		/// <summary>
		/// Hides the base property: it always reports None and ignores writes, since this control
		/// draws its own border.
		/// </summary>
		public new BorderStyle BorderStyle { get { return(BorderStyle.None) ; } set {} }
		public override Color BackColor
		{
			get { return (VisualStyleManager != null) ? VisualStyleManager.ColorSchemes[VisualStyleManager.DefaultColorScheme].ControlDarkColor : base.BackColor ; }
			// Writes are ignored while a VisualStyleManager is set; otherwise the corner images
			// are refilled with the new color.
			set { if (VisualStyleManager == null) { base.BackColor = value ; GenerateImages() ; } }
		}

		public RoundedPanel():base()
		{
			InitializeComponent();
			// Builds the corner images before the first paint, since OnPaintBackground draws from
			// edgeImages without checking them.
			GenerateImages();
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);			
		}
		/// <summary>
		/// Returns a blurred copy in which each channel of each pixel becomes the average over a
		/// boxSize by boxSize window centered on it; for boxSize 3 that is 9 pixels summed and
		/// divided by 9. The input image itself is not changed.
		/// </summary>
		protected unsafe Image BoxBlur(Image image, int boxSize)
		{

			// Works on a clone locked as 32-bit ARGB, so every pixel is 4 bytes in B, G, R, A
			// order whatever the source format was.
			Bitmap target = new Bitmap((Image)image.Clone());
			System.Drawing.Imaging.BitmapData targetData = target.LockBits(new Rectangle(0,0,target.Width, target.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
						
			// An odd size gives the window a center pixel; boxMid is the distance from that center
			// to each window edge.
			if (boxSize % 2 == 0) throw new ArgumentException("Box size must not be an even value.") ;
			
			int divider = boxSize * boxSize ;
			
			int boxMid = boxSize / 2 ;
			
			int[] total = new int[4] ;
					
			byte* dest = (byte*)(void*)targetData.Scan0 ;
			byte* src = dest ;

			for (int y = 0; y < targetData.Height; y++)
			{
				for (int x = 0; x < targetData.Width; x++)
				{
					total[0] = total[1] = total[2] = total[3] = 0 ;
					// Steps back boxMid rows and boxMid pixels to the window's top-left corner;
					// for boxSize 3 that is one row up and 4 bytes left.
					src = dest - (targetData.Stride * boxMid) - boxMid * 4;
					
					for (int by = 0; by < boxSize; by++)
					{
						for (int bx = 0; bx < boxSize; bx++)
						{
							// Near an edge the read pointer is reset to the current pixel so the
							// sum stays inside the buffer; the window pointer itself still
							// advances normally.
							byte* p = src ;
							if (x + bx < boxMid || y + by < boxMid) p = dest ;
							if (x + bx - boxMid >= targetData.Width || y + by - boxMid >= targetData.Height) p = dest ;
							total[0] += *p ;
							total[1] += *(p+1) ;
							total[2] += *(p+2) ;
							total[3] += *(p+3) ;
							src += 4 ;
						}
						// Jumps from the end of this window row to the first pixel of the next
						// window row, one stride below.
						src += (targetData.Stride - (boxSize * 4)) ;
					}
					
					*dest = (byte)(total[0] / divider) ; 
					*(dest + 1) = (byte)(total[1] / divider) ; 
					*(dest + 2) = (byte)(total[2] / divider) ; 
					*(dest + 3) = (byte)(total[3] / divider) ;  					
					dest += 4 ;
				}
				// Skips any padding bytes past the last pixel, so dest starts the next row at
				// Scan0 plus y times Stride.
				dest += (targetData.Stride - (targetData.Width * 4)) ;
			}

			target.UnlockBits(targetData) ;
			
			
			return(target) ;

		}
		/// <summary>
		/// Inset from the control edge to the rounded shape: the border width rounded up, plus the
		/// shadow size when a shadow is set; width 1.5 with a 5 pixel shadow gives 2 + 5 = 7.
		/// </summary>
		protected int Margin { 
			get { return ((int)Math.Ceiling(border.Width)) + ((ShadowType == Shadow.None) ? (0) : (shadowSize));}
		}
		/// <summary>
		/// Draws one circle of diameter 2 * radius, inset by Margin, into a buffer, then cuts it
		/// into four quarter images of radius + Margin pixels by drawing the buffer at negative
		/// offsets. With radius 10 and Margin 1 the buffer is 22 by 22 and each quarter 11 by 11;
		/// TopRight draws at x = -11, so only buffer columns 11 to 21 land in it.
		/// </summary>
		protected void GenerateImages()
		{
			SolidBrush back = new SolidBrush(BackColor);
			Bitmap edgeBuffer = new Bitmap(radius * 2 + Margin * 2, radius * 2 + Margin * 2, PixelFormat.Format32bppArgb) ;
			
			Graphics g = Graphics.FromImage(edgeBuffer);
			g.Clear(Color.Transparent) ;
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			
			g.FillEllipse(new SolidBrush(Color.FromArgb(127, 0, 0, 0)),
				new Rectangle(shadowSize / 2, shadowSize / 2, radius * 2 + shadowSize/2 + Margin,radius * 2 + shadowSize/2 + Margin));
			
			g.Clear(Color.Transparent) ;
			g.FillEllipse(back, new Rectangle(Margin, Margin, radius * 2, radius * 2));
			// The circle is outlined with the same border pen as the straight edges, so corners
			// and sides match.
			g.DrawEllipse(border.Pen, new Rectangle(Margin, Margin, radius * 2, radius * 2));
			g.Dispose() ;
			
			for (int x = 0 ; x < 6 ; x++)
			{
				edgeImages[x] = new Bitmap(radius + Margin, radius + Margin, PixelFormat.Format32bppArgb) ;	
				g = Graphics.FromImage(edgeImages[x]);
				switch ((PanelEdge)x)
				{
					case PanelEdge.TopLeft:
						g.DrawImageUnscaled(edgeBuffer,0,0);
						break ;
					case PanelEdge.TopRight:
						g.DrawImageUnscaled(edgeBuffer,(-radius - Margin), 0);
						break ;
					case PanelEdge.BottomLeft:
						g.DrawImageUnscaled(edgeBuffer,0,(-radius-Margin));
						break ;
					case PanelEdge.BottomRight:
						g.DrawImageUnscaled(edgeBuffer,(-radius-Margin),(-radius - Margin));
						break ;
				}
				g.Dispose() ;
			}
			Invalidate();	
		}
		/// <summary>
		/// Repaints everything on resize, because the right and bottom corners and strips are
		/// placed from Width and Height.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			Invalidate();
			base.OnResize (e);
		}
		public override Size MinimumSize
		{
			// Smallest size that fits the four corners with no straight part; radius 10 and Margin
			// 1 give 22 by 22. Writes are ignored.
			get { return (new Size(radius * 2 + Margin * 2, radius * 2 + Margin * 2)) ; }
			set { }
		}
		/// <summary>
		/// Paints the parent's background and content, then every other child of the parent, into
		/// this control's graphics, so they show outside the rounded shape.
		/// </summary>
		private void PaintParentBackground(PaintEventArgs e)
		{
			if (Parent != null)
			{
				Rectangle rect = new Rectangle(Left, Top, Width, Height) ;
				// Shifts the origin by this control's position so the parent's coordinates land in
				// the right place; the finally block shifts it back even if a paint call throws.
				e.Graphics.TranslateTransform(-rect.X, -rect.Y) ;
				try 
				{
					using (PaintEventArgs args = new PaintEventArgs(e.Graphics, rect))
					{
						// Clips to this control's bounds in parent coordinates, so only the area
						// this control covers is drawn.
						args.Graphics.SetClip (rect) ;
						InvokePaintBackground(Parent, args) ;
						InvokePaint(Parent, args) ;

						foreach (Control control in Parent.Controls)
						{
							if (control != this) 
							{
								InvokePaintBackground(control, args) ;
								InvokePaint(control, args) ;
							}
						}

					}
				}
				finally
				{
					e.Graphics.TranslateTransform(rect.X, rect.Y) ;
				}
			}
			else
			{
				// With no parent there is nothing to show through, so the system control color is
				// used.
				e.Graphics.FillRectangle(SystemBrushes.Control, ClientRectangle) ;
			}
		}
		/// <summary>
		/// Fills a top strip and a bottom strip between the corners and a full-width middle band,
		/// draws the outer border lines along them, then draws the corner images last so their arcs
		/// cover the ends of the strips.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			Graphics g = e.Graphics ;
			SolidBrush back = new SolidBrush(BackColor);
			
			PaintParentBackground(e) ;
			
			// The top strip spans the gap between the two top corners, is radius pixels high, and
			// carries the top border line on its upper edge.
			Rectangle topBack = new System.Drawing.Rectangle(Margin + radius, Margin,Width - radius * 2 - Margin * 2, radius);
			g.FillRectangle(back,topBack );
			g.DrawLine(border.Pen,topBack.Left, topBack.Top, topBack.Right, topBack.Top);
			
			Rectangle middleBack = new System.Drawing.Rectangle( Margin, Margin + radius, Width - Margin * 2, Height - radius * 2 - Margin * 2);
			g.FillRectangle(back,middleBack);
			g.DrawLine(border.Pen, middleBack.Left, middleBack.Top, middleBack.Left, middleBack.Bottom) ;
			g.DrawLine(border.Pen, middleBack.Right, middleBack.Top, middleBack.Right, middleBack.Bottom) ;
			
			Rectangle bottomBack  = new System.Drawing.Rectangle(Margin + radius, Height - radius - Margin,Width - radius * 2 - Margin * 2, radius);
			g.FillRectangle(back, bottomBack );
			g.DrawLine(border.Pen, bottomBack.Left, bottomBack.Bottom, bottomBack.Right, bottomBack.Bottom) ;

			g.DrawImageUnscaled(edgeImages[(int)PanelEdge.TopLeft],0,0) ;
			g.DrawImageUnscaled(edgeImages[(int)PanelEdge.TopRight],Width - radius - Margin,0);
			g.DrawImageUnscaled(edgeImages[(int)PanelEdge.BottomLeft],0,Height - radius - Margin) ;
			g.DrawImageUnscaled(edgeImages[(int)PanelEdge.BottomRight],Width - radius - Margin,Height - radius - Margin) ;
			
			// The watermark is drawn at its own size, with its bottom-right corner just inside the
			// bottom-right corner image.
			if (WatermarkImage != null) g.DrawImageUnscaled(WatermarkImage, Width - radius - Margin - WatermarkImage.Width,Height - radius - Margin - WatermarkImage.Height);
		}
		/// <summary>
		/// Left empty, because all drawing is done in OnPaintBackground.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
		}
		#region IContainerControl Members
		private Control activeControl ;
		/// <summary>
		/// Records the control, gives it focus, and always reports success.
		/// </summary>
		bool IContainerControl.ActivateControl(Control active)
		{
			activeControl = active ;
			activeControl.Focus() ;
			return true ;
		}

		Control IContainerControl.ActiveControl
		{
			get{  return activeControl;}
			set{ activeControl = value;}
		}


		#endregion

		private void UpdateStyle()
		{
			GenerateImages();
			Invalidate();
		}
		/// <summary>
		/// Stores only the name; setting it rebuilds the corner images.
		/// </summary>
		public string ColorScheme
		{
			get {
				return colorScheme;
			}
			set {
				colorScheme = value;
				UpdateStyle();
			}
		}
		/// <summary>
		/// The getter returns null, so the color properties use this control's own values; setting
		/// only rebuilds the images.
		/// </summary>
		public VisualStyleManager VisualStyleManager
		{
			get {
				return null;
			}
			set {
				UpdateStyle();
			}
		}

			#region Component Designer generated code
	private System.ComponentModel.IContainer components;
	protected override void Dispose(bool disposing)
			{
				if (disposing && (components != null)) {
				  components.Dispose();
				}
				base.Dispose(disposing);
			}
		private void InitializeComponent() {
      this.SuspendLayout();
      // 
      // RoundedPanel
      // 
      this.Name = "RoundedPanel";
      this.Size = new System.Drawing.Size(229, 177);
      this.ResumeLayout(false);

    }
		#endregion Component Designer generated code

	}
	/// <summary>
	/// Pen settings shared by all border drawing in RoundedPanel.
	/// </summary>
	public class PanelBorderStyle {
		/// <summary>
		/// Each read builds a new Pen from the current color, width and dash style, so later
		/// changes show in the next pen drawn.
		/// </summary>
		public Pen Pen	{ get { return(new Pen(Color, Width) { DashStyle = DashStyle }) ; } }
		DashStyle dashStyle ;
		public DashStyle DashStyle { get { return(dashStyle) ; } set { dashStyle = value ; }}
		Color color ;
		public Color Color	{ get { return(color) ; } set { color = value ; }}
		float width ;
		public float Width { get { return(width) ; } set { width = value ; }}
		
		public PanelBorderStyle()
		{ }
		public PanelBorderStyle(DashStyle dashStyle, Color color, float width)
		{ 
			this.dashStyle = dashStyle ; 
			this.color = color ; 
			this.width = width ; 
		}
	}

}
