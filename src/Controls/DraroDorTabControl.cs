/*
 * Draws a vertical strip of image-based tabs and tracks two indices: Index, the tab whose page is
 * active, and IndexSelected, the tab the mouse or keyboard cursor highlights. Images load on the
 * first paint. Each paint then lays the tabs out with the last item at the top and item 0 at the
 * bottom, and stores each tab's clickable band for HitTest. Mouse presses, MoveUp and MoveDown
 * change IndexSelected. Action copies IndexSelected into Index and raises TabItemSelected only
 * when the two differ.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PEXShared.Miscellaneous;
using PEXShared.Interfaces;

namespace DraroDor.Controls
{
    public delegate void TabItemSelected(object sender, int tabID);
    public delegate void GridItemClicked(object sender, PEXShared.Controls.TuxedoCommandBarEventArgs e);
    
    public class DraroDorTabControl : UserControl, ISupportTabbing
    {
        #region Events
        /// <summary>
        /// Raised by Action with the newly committed index, and only when that index changes.
        /// </summary>
        public event TabItemSelected TabItemSelected;
        public virtual void OnTabItemSelected(int index)
        {
            if (TabItemSelected != null) TabItemSelected(this, index);
        }
        #endregion

        /// <summary>
        /// Item 0 is drawn at the bottom of the strip and the last item at the top; LoadImages
        /// fills in each item's images.
        /// </summary>
        public List<DraroDorTabItem> Items = new List<DraroDorTabItem>();
        protected bool bLoadedImages = false;
        protected DBGraphics memGraphics = new DBGraphics();

        protected Image imgTabEnd;
        protected Image imgTabEndSel;
        protected Image imgTabStart;
        protected Image imgTabStartSel;
        protected Image imgTabMid;
        protected Image imgTabMidSel;
        
        /// <summary>
        /// Index of the active tab, which is the only tab drawn with the selected frame.
        /// </summary>
        public int Index = 0;
        /// <summary>
        /// Index of the highlighted tab, moved by mouse presses and MoveUp/MoveDown and committed
        /// to Index by Action.
        /// </summary>
        public int IndexSelected = 0;
        /// <summary>
        /// Set by SetFocus and cleared by LoseFocus; while it is true, the highlighted tab draws
        /// its focused label image.
        /// </summary>
        protected bool ControlHasFocus = false;

        public DraroDorTabControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads the six frame images and each item's label images through Utility.LoadImage; an
        /// item whose name is empty keeps a null image. OnPaint calls this only once, so items
        /// added later get images only if this is called again.
        /// </summary>
        public void LoadImages()
        {
            string imgTabEndString = "ExpressResources.Shared.tab_top_unsel_l.png";
            string imgTabEndSelString = "ExpressResources.Shared.tab_top_sel_l.png";
            string imgTabStartString = "ExpressResources.Shared.tab_bottom_unsel_l.png";
            string imgTabStartSelString = "ExpressResources.Shared.tab_bottom_sel_l.png";
            string imgTabMidString = "ExpressResources.Shared.tab_middle_unsel_l.png";
            string imgTabMidSelString = "ExpressResources.Shared.tab_middle_sel_l.png";
            
            if (imgTabEndString != String.Empty)
            {
                imgTabEnd = Utility.LoadImage(imgTabEndString);
            }
            if (imgTabEndSelString != String.Empty)
            {
                imgTabEndSel = Utility.LoadImage(imgTabEndSelString);
            }
            if (imgTabStartString != String.Empty)
            {
                imgTabStart = Utility.LoadImage(imgTabStartString);
            }
            if (imgTabStartSelString != String.Empty)
            {
                imgTabStartSel = Utility.LoadImage(imgTabStartSelString);
            }
            if (imgTabMidString != String.Empty)
            {
                imgTabMid = Utility.LoadImage(imgTabMidString);
            }
            if (imgTabMidSelString != String.Empty)
            {
                imgTabMidSel = Utility.LoadImage(imgTabMidSelString);
            }

            foreach (DraroDorTabItem tabItem in Items)
            {
                string imgSelString = tabItem.SelectedTabName;
                string imgUnselString = tabItem.UnselectedTabName;
                string imgFocusedString = tabItem.FocusedTabName;
                if (imgSelString != String.Empty)
                {
                    tabItem.Selected = Utility.LoadImage(imgSelString);
                }
                if (imgUnselString != String.Empty)
                {
                    tabItem.Unselected = Utility.LoadImage(imgUnselString);
                }
                if (imgFocusedString != String.Empty)
                {
                    string imgFocusUnselString = imgFocusedString;
                    // A focus name such as "tab_a.png" yields "tab_a_unsel.png", the image used
                    // when the tab is highlighted but not active.
                    imgFocusUnselString = imgFocusUnselString.Replace(".png", "_unsel.png");
                    tabItem.Focused = Utility.LoadImage(imgFocusedString);
                    tabItem.FocusedUnsel = Utility.LoadImage(imgFocusUnselString);
                }
            }
            // The control is sized to the selected middle slice, so the strip is exactly one tab
            // image wide.
            this.Width = imgTabMidSel.Width;
            bLoadedImages = true;
        }

        /// <summary>
        /// Left empty so the background is not erased separately; OnPaint covers the whole client
        /// area with white itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!bLoadedImages) LoadImages();

            // When double buffering is available, drawing goes to the off-screen surface and is
            // copied to the screen in one step at the end; otherwise it goes straight to
            // e.Graphics.
            memGraphics.CreateDoubleBuffer(e.Graphics, ClientRectangle.Width, ClientRectangle.Height);
            Graphics g = e.Graphics;
            if (memGraphics.CanDoubleBuffer())
            {
                g = memGraphics.g;
            }

            g.FillRectangle(Constants.WhiteBrush, ClientRectangle);
            RenderLeft(g);
            if (memGraphics.CanDoubleBuffer())
            {
                memGraphics.Render(e.Graphics);
            }
        }

        protected void RenderLeft(Graphics g)
        {
            // Five pixels at the bottom are left unused and the rest is split evenly, so Items
            // must hold at least one tab before the first paint. Example: a height of 305 with
            // three items gives totalHeight 300 and splitTabHeight 100.
            int totalHeight = ClientRectangle.Height - 5;
            int splitTabHeight = (totalHeight / Items.Count);

            // When the strip is too short for every tab's minimum height, only the active tab is
            // drawn below.
            bool bHeightSatisfied = MinimalHeightSatisfied(totalHeight);
            DraroDorTabItem tabItem = null;

            int runningTop = ClientRectangle.Top;
            // Counting down while runningTop grows is what puts item 0 at the bottom; in the
            // example, item 2 starts at 0, item 1 at 100 and item 0 at 200.
            for (int i = Items.Count-1; i >= 0; i--)
            {
                tabItem = Items[i];
                // The focused image goes to the highlighted tab, not the active one.
                bool bHasFocus = ControlHasFocus && (IndexSelected == i);

                int tabHeight = splitTabHeight;
                int minHeight = CalcMinimalHeight(i);
                // A tab never gets less than its minimum height, even when that exceeds the even
                // share.
                if (minHeight > splitTabHeight)
                {
                    tabHeight = minHeight;
                }

                // midEnd is where the top cap ends and end is where the bottom cap begins; the
                // middle slices fill the space between them. For item 0 in the example with
                // 20-pixel caps, midEnd is 220 and end is 280.
                int midEnd = runningTop + imgTabEndSel.Height;
                int end = runningTop + tabHeight - imgTabStartSel.Height;
                // If the bottom cap would pass totalHeight, the tab's top is moved to minHeight
                // above totalHeight and both bounds are recomputed.
                if (end + imgTabStartSel.Height > totalHeight)
                {
                    runningTop = totalHeight - minHeight;
                    midEnd = runningTop + imgTabEndSel.Height;
                    end = runningTop + tabHeight - imgTabStartSel.Height;
                }

                // Start holds the y of the bottom cap and End the y just below the top cap, so End
                // is the smaller value; HitTest uses the band between them.
                tabItem.Start = end;
                tabItem.End = midEnd;

                if (Index == i)
                {
					g.DrawImage(imgTabEndSel, ClientRectangle.X, runningTop);
					g.DrawImage(imgTabStartSel, ClientRectangle.X, end);

					for (int j = midEnd; j < end; j += imgTabMidSel.Height)
					{
						g.DrawImage(imgTabMidSel, ClientRectangle.X, j);
					}
					
					// end is reused as the label's y, centering the label in tabHeight; the x
					// value right-aligns the label 2 pixels inside the frame's width.
					end = runningTop + tabHeight / 2 - tabItem.Selected.Height / 2;
					if (bHasFocus)
					{
						g.DrawImage
							(tabItem.Focused, imgTabStartSel.Width - tabItem.Selected.Width - 2, end);
					}
					else
					{
						g.DrawImage
						(tabItem.Selected, imgTabStartSel.Width - tabItem.Selected.Width - 2, end);
					}
                }
                else if (bHeightSatisfied)
                {
    				// Inactive tabs are drawn only when every tab fits its minimum height;
    				// otherwise their space stays white.
    				g.DrawImage(imgTabEnd, ClientRectangle.X, runningTop);
					g.DrawImage(imgTabStart, ClientRectangle.X, end);
					
					for (int j = midEnd; j < end; j += imgTabMidSel.Height)
					{
						g.DrawImage(imgTabMid, ClientRectangle.X, j);
					}
					
					// Inactive labels are centered in splitTabHeight rather than in the possibly
					// enlarged tabHeight.
					end = runningTop + splitTabHeight / 2 - tabItem.Unselected.Height / 2;
					if (bHasFocus) {
						g.DrawImage
							(tabItem.FocusedUnsel, imgTabStartSel.Width - tabItem.Focused.Width - 2, end);
					}
					else
					{
						g.DrawImage
						(tabItem.Unselected, imgTabStartSel.Width - tabItem.Unselected.Width - 2, end);
					}
                }
                // The next tab starts one even share lower, whatever tabHeight was used for this
                // one.
                runningTop += splitTabHeight;
            }
        }

        /// <summary>
        /// Minimum height of one tab is 40% of each cap image plus the item's selected label. With
        /// 20-pixel caps and a 30-pixel label, (int)(8 + 8) + 30 = 46.
        /// </summary>
        private int CalcMinimalHeight(int ndx)
        {
            int minHeight = (int)((this.imgTabStart.Height * 0.4) + (this.imgTabEnd.Height * 0.4));
            minHeight += Items[ndx].Selected.Height;
            return minHeight;
        }

        /// <summary>
        /// Sum of every tab's minimum height, used to decide whether inactive tabs are drawn.
        /// </summary>
        private int CalcMinimalHeight()
        {
            int minHeight = 0;
            for (int i = 0; i < Items.Count; i++)
            {
                minHeight += CalcMinimalHeight(i);
            }
            return minHeight;
        }

        private bool MinimalHeightSatisfied(int totalHeight)
        {
            return (totalHeight >= CalcMinimalHeight());
        }

        /// <summary>
        /// Moves the highlight to item 0, the bottom tab. With bAction it also commits that tab
        /// through Action, which repaints only on a change; otherwise it just repaints.
        /// </summary>
        public void SetSelectedIndexToStart(bool bAction)
        {
            if (bAction)
            {
                IndexSelected = 0;
                Action();
            }
            else
            {
                IndexSelected = 0;
                Invalidate();
            }
        }

        /// <summary>
        /// Same as SetSelectedIndexToStart for the last (top) item; an empty Items list leaves
        /// IndexSelected at -1.
        /// </summary>
        public void SetSelectedIndexToEnd(bool bAction)
        {
            if (bAction)
            {
                IndexSelected = Items.Count - 1;
                Action();
            }
            else
            {
                IndexSelected = Items.Count - 1;
                Invalidate();
            }
        }

        /// <summary>
        /// Returns the first item whose stored band contains pt, or -1. Bands span x from 0 to the
        /// unselected bottom cap's width and y from End to Start, so the caps themselves are not
        /// hit. Before the first paint Start and End are -1, which gives an empty band.
        /// </summary>
        private int HitTest(Point pt)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                DraroDorTabItem item = Items[i];
                Rectangle rcItem = new Rectangle(0, item.End, imgTabStart.Width, item.Start - item.End);
                if (rcItem.Contains(pt))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// A press highlights the hit tab and repaints without committing it.
        /// </summary>
        private void DraroDorTabControl_MouseDown(object sender, MouseEventArgs e)
        {
            int hitIndex = HitTest(new Point(e.X, e.Y));
            if ((hitIndex != -1) && (IndexSelected != hitIndex))
            {
                IndexSelected = hitIndex;
                Invalidate();
            }
        }

        /// <summary>
        /// A release commits the tab only when it lands on the highlighted tab; releasing elsewhere
        /// keeps the highlight but activates nothing.
        /// </summary>
        private void DraroDorTabControl_MouseUp(object sender, MouseEventArgs e)
        {
            int hitIndex = HitTest(new Point(e.X, e.Y));
            if (hitIndex == IndexSelected)
            {
                Action();
            }
        }
        #region ISupportTabbing Members

        /// <summary>
        /// Only a left-docked strip responds. Decrementing moves toward item 0, which is drawn
        /// lower, so the highlight moves down the screen. Without rocker support the move commits
        /// at once; otherwise only the highlight changes. Returns whether the highlight moved.
        /// </summary>
        public bool MoveDown()
        {
            if (Dock == DockStyle.Left && IndexSelected > 0)
            {
                IndexSelected--;
                if (!Utility.RockerSupported()) Action();
                Invalidate();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirror of MoveDown: the highlight moves toward the last item, which is drawn higher, and
        /// stops at the top tab.
        /// </summary>
        public bool MoveUp()
        {
            if (Dock == DockStyle.Left && IndexSelected < Items.Count - 1)
            {
                IndexSelected++;
                if (!Utility.RockerSupported()) Action();
                Invalidate();
                return true;
            }
            return false;
        }

        /// <summary>
        /// This control ignores horizontal moves and keys, so these members always return false.
        /// </summary>
        public bool MoveLeft(bool bRocker)
        {
            return false;
        }

        public bool MoveRight(bool bRocker)
        {
            return false;
        }

        /// <summary>
        /// Commits the highlighted tab and always returns true, even when nothing changed.
        /// </summary>
        public bool Action()
        {
            if (Index != IndexSelected)
            {
                Index = IndexSelected;
                Invalidate();
                OnTabItemSelected(IndexSelected);
            }
            return true;
        }

        /// <summary>
        /// Repaints so the highlighted tab switches to its focused image.
        /// </summary>
        public bool SetFocus()
        {
            ControlHasFocus = true;
            Invalidate();
            return true;
        }

        public bool LoseFocus()
        {
            ControlHasFocus = false;
            Invalidate();
            return true;
        }

        public bool HandleKey(KeyEventArgs e)
        {
            return false;
        }

        #endregion

        /// <summary>
        /// memGraphics is released whether or not disposing is true, and set to null so a second
        /// call skips it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (memGraphics != null) { memGraphics.Dispose(); memGraphics = null; }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.SuspendLayout();
            // 
            // DraroDorTabControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Name = "DraroDorTabControl";
            this.Size = new System.Drawing.Size(150, 43);
			this.MouseDown += new MouseEventHandler(DraroDorTabControl_MouseDown);
			this.MouseUp += new MouseEventHandler(DraroDorTabControl_MouseUp);
			this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Describes one tab. It holds the resource names given at construction, the images LoadImages
    /// loads from them, and the layout bounds RenderLeft writes.
    /// </summary>
    public class DraroDorTabItem
    {
        public string SelectedTabName = String.Empty;
        public string UnselectedTabName = String.Empty;
        public string FocusedTabName = String.Empty;
        
        public Image Selected;
        public Image Unselected;
        public Image Focused;
        public Image FocusedUnsel;

        /// <summary>
        /// Stays -1 until the first paint stores the band's bottom (Start) and top (End) y
        /// coordinates.
        /// </summary>
        public int Start = -1;
        public int Mid = -1;
        public int End = -1;

        public DraroDorTabItem(string selectedTabName, string unselectedTabName, string focusedTabName)
        {
            SelectedTabName = selectedTabName;
            UnselectedTabName = unselectedTabName;
            FocusedTabName = focusedTabName;
        }
    }
}
