/*
 * Shows one AlertItem as a scrollable page: the title, the date, a separator line and a body whose
 * links are collected while drawing. Setting Item marks it read and sizes a hidden 1-pixel panel
 * to the measured text height, so AutoScroll supplies the scroll range. Each paint draws into a
 * double buffer at the current scroll offset, rebuilds Urls with the links' on-screen rectangles
 * and picks which visible link is active. The ISupportTabbing methods page the view up and down,
 * step through the links and open the active one through Utility.BrowseToURL, and a tap opens the
 * link under the pointer.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using PEXShared.Controls;
using PEXShared.Data;
using PEXShared.Forms;
using PEXShared.Interfaces;
using PEXShared.Miscellaneous;
using PEXShared.Navigation;

using Microsoft.WindowsMobile.PocketOutlook;


#endregion

namespace DraroDor.Controls
{
	public class AlertViewerControl : System.Windows.Forms.UserControl, ISupportTabbing
	{
#region Members

        /// <summary>
        /// Only its height matters: AutoScroll grows the scrollable area to cover child controls,
        /// and this panel is resized to the content height from CalcTotalHeight.
        /// </summary>
        private Panel hiddenPanel = new Panel();
        public DBGraphics memGraphics = new DBGraphics();

        private SolidBrush UrlBrush = Constants.BlueBrush;
        /// <summary>
        /// The red frame marks the active link while the control has focus, the gray one marks it
        /// after focus leaves, and WhitePen erases a frame on the white background.
        /// </summary>
        private Pen UrlRectPen = new Pen(Color.Red, 0.5f);
        private Pen UrlRectPenCold = new Pen(Color.Gray, 0.5f);
        private Pen WhitePen = new Pen(Color.White);

        /// <summary>
        /// Rebuilt on every paint from the body text in drawing order, with rectangles in client
        /// coordinates at that paint's scroll offset, so indexes and rectangles hold only until the
        /// next paint.
        /// </summary>
        private List<UrlInfo> Urls = new List<UrlInfo>(2);

        /// <summary>
        /// Index into Urls of the link that keyboard moves and Action use, or -1 when there is
        /// none.
        /// </summary>
        private int ActiveUrlIndex = -1;
        /// <summary>
        /// Vertical scroll position at the last paint or MoveDown call; OnPaint compares against it
        /// to tell whether the view moved down or up.
        /// </summary>
        private int savAutoScrollPos;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
#endregion

#region Control Constructor
		public AlertViewerControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            hiddenPanel.Location = new Point(0, 0);
            hiddenPanel.Size = new Size(1, 1);
            this.Controls.Add(hiddenPanel);
            this.AutoScroll = true;
		}

#endregion
		
#region Clean up any resources being used.
		/// <summary>
		/// memGraphics is released whether or not disposing is true, and nulled so a second call
		/// skips it.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (null != memGraphics)
			{
				memGraphics.Dispose();
                memGraphics = null;
			}
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
#endregion
		
#region Windows.Forms Designer-generated code

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.SuspendLayout();
            // 
            // AlertViewerControl
            // 
            this.ResumeLayout(false);

        }

#endregion

#region Properties
        public AlertItem Item
        {
            get { return _item; }
            // The new value must not be null, because it is marked read at once; the scroll range
            // is then measured for the new text and the view returns to the top.
            set 
            { 
                _item = value;
                _item.Read = true;
                hiddenPanel.Size = new Size(1, CalcTotalHeight());
                this.AutoScrollPosition = new Point(0,0);
            }
        }
#endregion
		
        protected AlertItem _item;

#region public member functions
        /// <summary>
        /// Sums the line counts of title, date and body wrapped at the client width less 4 pixels,
        /// each times the bold font's line height, plus one blank line after the title and one
        /// after the date. Example with a 14-pixel line height, a 2-line title, a 1-line date and a
        /// 5-line body: (2+1+1+1+5)*14 = 140 pixels.
        /// </summary>
        protected int CalcTotalHeight()
        {
            int nHeight = 0;
            using  (Control c = new Control())
            {
                // we need at least one Graphics for measurement!	
                Graphics g = c.CreateGraphics();
                int lineHeight = Constants.FontBoldHeight;
                int lines = Utility.CalcLinesRequiredForString(g, Constants.FontBold, Item.Title, this.ClientRectangle.Right - 4);
                nHeight += lineHeight * lines;
                nHeight += lineHeight;
                lines = Utility.CalcLinesRequiredForString(g, Constants.FontItalic, Item.Date.ToShortDateString(), this.ClientRectangle.Right - 4);
                nHeight += lineHeight * lines;
                nHeight += lineHeight;
                lines = Utility.CalcLinesRequiredForString(g, Constants.FontNormal, Item.Body, this.ClientRectangle.Right - 4);
                nHeight += lineHeight * lines;
                g.Dispose();
            }
			return nHeight;
        }
        #endregion

#region mouse / key
        /// <summary>
        /// Redraws the active link's frame in red straight onto the screen, but only when its whole
        /// rectangle lies inside the client area; OnLostFocus does the same in gray.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if ((ActiveUrlIndex > -1) &&
                (ActiveUrlIndex < Urls.Count))
            {
                if (this.ClientRectangle.Contains(Urls[ActiveUrlIndex].rc))
                {
                    Graphics g = this.CreateGraphics();
                    HighlightUrl(g, UrlRectPen, ActiveUrlIndex);
                    g.Dispose();
                }
            }
            base.OnGotFocus(e);
        }
        protected override void OnLostFocus(EventArgs e)
        {
            if ((ActiveUrlIndex > -1) &&
                (ActiveUrlIndex < Urls.Count))
            {
                if (this.ClientRectangle.Contains(Urls[ActiveUrlIndex].rc))
                {
                    Graphics g = this.CreateGraphics();
                    HighlightUrl(g, UrlRectPenCold, ActiveUrlIndex);
                    g.Dispose();
                }
            }
            base.OnLostFocus(e);
        }

#endregion

#region drawing
        /// <summary>
        /// Text wraps differently at a new width, so the scroll range is measured again and the
        /// view goes back to the top; nothing happens before an Item is set.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (null != Item)
            {
                hiddenPanel.Size = new Size(1, CalcTotalHeight());
                this.AutoScrollPosition = new Point(0,0);
            }
        }

		/// <summary>
		/// Left empty so the background is not erased separately; OnPaint fills the whole client
		/// area in white itself.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
            
		}

		protected override void OnPaint(PaintEventArgs e)
		{
            if (null == Item)
                return;

            memGraphics.CreateDoubleBuffer(e.Graphics, this.ClientRectangle.Width, this.ClientRectangle.Height);

            Graphics g = e.Graphics;

            if (memGraphics.CanDoubleBuffer())
                g = memGraphics.g;

            g.FillRectangle(Constants.WhiteBrush, 0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height);

			// Drawing starts at the scroll offset, which is zero or negative, so scrolled-away
			// lines land above the visible area.
			Rectangle rc = this.ClientRectangle;
            rc.Y = this.AutoScrollPosition.Y;
			
			rc.Height = Constants.FontBoldHeight;
			// then the actual description - bold font
			rc.Y = Utility.WrapString(g, Item.Title, rc, Constants.FontBold);
            rc.Y = Utility.WrapString(g, Item.Date.ToShortDateString(), rc, Constants.FontBoldItalic);
			
			// draw a separator line
			g.DrawLine(Constants.SeparatorLinePen, this.ClientRectangle.Left, rc.Y, this.ClientRectangle.Width, rc.Y);
			// then the details field - normal font

            Urls.Clear();
			rc.Height = Constants.FontNormalHeight;
            // WrapStringWithUrls draws the body and appends each link with its rectangle to Urls;
            // the list was cleared just before so it matches this paint only.
            rc.Y = Utility.WrapStringWithUrls(g, Item.Body, rc, Constants.FontNormal, Constants.BlackBrush, Constants.FontNormalUnderline, UrlBrush, ref Urls);

            // hightlight the active URL, if there is one, and it is still pointing to a valid element
            if (-1 == ActiveUrlIndex || 
                ActiveUrlIndex >= Urls.Count || 
                !this.ClientRectangle.Contains(Urls[ActiveUrlIndex].rc))
            {
                // The previous active link is gone or not fully visible, so one is chosen by
                // direction: if the scroll position dropped since the last paint (for example from
                // 0 to -180, a scroll down) the last fully visible link is taken, otherwise the
                // first. If no link is fully visible the index stays -1.
                ActiveUrlIndex = -1;

                if  (this.AutoScrollPosition.Y < savAutoScrollPos)
                {
                    // scrolling down, use last URL on the screen
                    for (int i = Urls.Count - 1; i >= 0; i--)
                    {
                        if (this.ClientRectangle.Contains(Urls[i].rc))
                        {
                            ActiveUrlIndex = i;
                            break;
                        }
                    }
                }
                else
                {
                    // scrolling up, use first URL on the screen
                    for (int i = 0; i < Urls.Count; i++)
                    {
                        if (this.ClientRectangle.Contains(Urls[i].rc))
                        {
                            ActiveUrlIndex = i;
                            break;
                        }
                    }
                }
            }
            if (-1 < ActiveUrlIndex)
            {
                HighlightUrl(g, UrlRectPen, ActiveUrlIndex);
            }
            // be sure to render the double buffer - no drawing below this!!
            if (memGraphics.CanDoubleBuffer())
            {
                memGraphics.Render(e.Graphics);
            }
            // Stored after drawing so the next paint can compare against it.
            savAutoScrollPos = this.AutoScrollPosition.Y;
        }

        /// <summary>
        /// Shrinks the link rectangle by one pixel on each side so the frame sits inside the link
        /// area; an index outside Urls draws nothing.
        /// </summary>
        private void HighlightUrl(Graphics g, Pen pen, int Index)
        {
            if (Index > -1 && Index < Urls.Count)
            {
                Rectangle rc = Urls[Index].rc;
                rc.Inflate(-1, -1);
                g.DrawRectangle(pen, rc);
            }
        }
#endregion









        #region mouse



        /// <summary>
        /// The first link whose rectangle holds the tap point becomes active and is opened at once;
        /// taps outside every link only reach the base handler.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            for(int i = 0; i < Urls.Count; i++)
            {
                if ((Urls[i].rc).Contains(e.X, e.Y))
                {
                    ActiveUrlIndex = i;
                    Action();
                    break;
                }
            }
            base.OnMouseDown (e);
        }
        #endregion
        #region private helper functions
        private void EnsureRectIsVisible(Rectangle rect)
        {
            if (!(this.ClientRectangle.Contains(rect)))
            {
                this.AutoScrollPosition = new Point(this.AutoScrollPosition.X, (rect.X));
            }
        }



        #endregion
        #region ISupportTabbing
        /// <summary>
        /// Pages down by the client height less 20 pixels, so 20 pixels of the previous page stay
        /// in view. AutoScrollPosition reads as a negative offset but is set with a positive one,
        /// hence Math.Abs. At the top of a 200-pixel view it asks for 180 and returns true if the
        /// position then reads -180; it returns false when the position did not change.
        /// </summary>
        public bool MoveDown()
        {
            savAutoScrollPos = this.AutoScrollPosition.Y;
            int currPos = Math.Abs(this.AutoScrollPosition.Y); 
            currPos += this.ClientRectangle.Height - 20; 
            this.AutoScrollPosition = new Point(this.AutoScrollPosition.X, currPos);
			return this.AutoScrollPosition.Y != savAutoScrollPos;
        }
        /// <summary>
        /// Asks for a position the client height plus 10 pixels higher; returns true whenever the
        /// view was not already at the top, without checking how far it moved.
        /// </summary>
        public bool MoveUp()
        {
            if (this.AutoScrollPosition.Y != 0)
            {
                int currPos = Math.Abs(this.AutoScrollPosition.Y); 
                currPos -= this.ClientRectangle.Height + 10; 
                this.AutoScrollPosition = new Point(this.AutoScrollPosition.X, currPos);
				return true;
            }
			return false;
        }

        /// <summary>
        /// Steps to the previous link and returns false when there are no links, no active link or
        /// the first one is active. If the new link is off screen the view scrolls and the next
        /// paint draws its frame; otherwise the old frame is painted over in white and the new one
        /// drawn in red.
        /// </summary>
        public bool MoveLeft(bool bRocker)
        {
            if (0 < Urls.Count && 
                ActiveUrlIndex > 0)
            {
                --ActiveUrlIndex;
                if (!this.ClientRectangle.Contains(Urls[ActiveUrlIndex].rc))
                {
                    this.AutoScrollPosition = new Point(this.AutoScrollPosition.X, Urls[ActiveUrlIndex].rc.Y - this.AutoScrollPosition.Y);
                }
                else
                {
                    // just repaint the highlights
                    Graphics g = this.CreateGraphics();
                    HighlightUrl(g, WhitePen, ActiveUrlIndex + 1);
                    HighlightUrl(g, UrlRectPen, ActiveUrlIndex);
                    g.Dispose();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same as MoveLeft toward the next link; it needs an active link and returns false at the
        /// last one.
        /// </summary>
        public bool MoveRight(bool bRocker)
        {
            if ((0 < Urls.Count && 
                (-1 < ActiveUrlIndex && 
                ActiveUrlIndex < Urls.Count - 1)))
            {
                ++ActiveUrlIndex;
                if (!this.ClientRectangle.Contains(Urls[ActiveUrlIndex].rc))
                {
                    this.AutoScrollPosition = new Point(this.AutoScrollPosition.X, Urls[ActiveUrlIndex].rc.Y - this.AutoScrollPosition.Y);
                }
                else
                {
                    // just repaint the highlights
                    Graphics g = this.CreateGraphics();
                    HighlightUrl(g, WhitePen, ActiveUrlIndex - 1);
                    HighlightUrl(g, UrlRectPen, ActiveUrlIndex);
                    g.Dispose();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens the active link's address; with -1 it does nothing and returns false.
        /// </summary>
        public bool Action()
        {
            if (-1 < ActiveUrlIndex)
            {
                Utility.BrowseToURL(Urls[ActiveUrlIndex].Url);
                return true;
            }
            return false;
        }

        public bool SetFocus()
        {
            return true;
        }

        public bool LoseFocus()
        {
            return true;
        }

        /// <summary>
        /// Returns false for every key.
        /// </summary>
        public bool HandleKey(System.Windows.Forms.KeyEventArgs e)
        {
            return false;
        }
        #endregion
    }
}
