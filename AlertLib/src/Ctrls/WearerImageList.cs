/*
 * Loads a fixed, ordered set of 22x22, 32-bit images from resources into one image list and puts
 * one of them into a PictureBox by index. Each constructor builds the list first, then fills it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Resources = AlertLib.Properties.Resources;

namespace AlertLib.Ctrls
{
	public class WearerImageList : System.ComponentModel.Component
	{
		private System.ComponentModel.IContainer components;
	
		public WearerImageList()
		{
			
			InitializeComponent();
			// Init must follow InitializeComponent, because myImageList is created there and is
			// null before it.
			Init() ;
		}

		public WearerImageList(System.ComponentModel.IContainer container)
		{
			// Adding itself to the container lets that container dispose this component along with
			// the others.
			container.Add(this);
			InitializeComponent();
			Init();
		}
		/// <summary>
		/// The order here sets the image index that SetPictureBoxImage uses; index 0 is the no-role
		/// picture.
		/// </summary>
		private void Init()
		{	
			myImageList.Images.Add(Resources.Norole) ;
			myImageList.Images.Add(Resources.Dr_Fog) ;
			myImageList.Images.Add(Resources.Dr_Heart) ;
			myImageList.Images.Add(Resources.Dr_Mint) ;
			myImageList.Images.Add(Resources.Dr_Ocean) ;
			myImageList.Images.Add(Resources.Dr_Orange) ;
			myImageList.Images.Add(Resources.Dr_Plum) ;
			myImageList.Images.Add(Resources.Dr_Rose) ;
			myImageList.Images.Add(Resources.Dr_Sand) ;
		}
		public void SetPictureBoxImage(PictureBox pictureBox, int imageIndex)
		{
			// An index outside the list is clamped to the nearest end, so -1 gives image 0 and 99
			// gives the last image.
			pictureBox.Image = myImageList.Images[Math.Max(Math.Min(myImageList.Images.Count-1,imageIndex), 0)] ;
		}
		/// <summary>
		/// The live list is returned, so images a caller adds or removes shift the indexes that
		/// SetPictureBoxImage uses.
		/// </summary>
		public ImageList ImageList
		{ 
			get { return(myImageList) ; }
		}

		protected override void Dispose(bool disposing)
		{
			// The image list was created with this container, so disposing the container also
			// disposes the list.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		#region Component Designer generated code
		private System.Windows.Forms.ImageList myImageList;
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.myImageList = new System.Windows.Forms.ImageList(this.components);
			this.myImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.myImageList.ImageSize = new System.Drawing.Size(22, 22);
			this.myImageList.TransparentColor = System.Drawing.Color.Transparent;

		}
		#endregion Component Designer generated code

	}
}
