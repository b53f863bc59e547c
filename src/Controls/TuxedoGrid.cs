/*
 * Draws a grid of command tiles, Rows by Cols, filled from GridItems in row-major order, and
 * reports the chosen tile through the GridItemClicked event. Each paint computes tile sizes from
 * the client area, draws every tile unselected into a double buffer and renders it; then, while
 * the control has focus, the selected tile is drawn again directly on screen, enlarged so it
 * overlaps its neighbours and shows two lines of long text. Tile frames are built from sixteen
 * edge and corner bitmaps loaded on the first paint. DrawButton stores each tile's final rectangle
 * on its item for mouse hit-testing, and arrow keys or ISupportTabbing calls move SelectedNdx by
 * one cell or one row.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using PEXShared.Controls;
using PEXShared.Miscellaneous;
using PEXShared.Interfaces;

#endregion

namespace DraroDor.Controls
{
	public class TuxedoGrid : System.Windows.Forms.UserControl, ISupportTabbing
	{
        public event GridItemClicked GridItemClicked;

        /// <summary>
        /// Raises GridItemClicked with this control as sender; nothing happens when no handler is
        /// attached.
        /// </summary>
        public virtual void OnGridItemClicked(TuxedoCommandBarEventArgs e)
        {
            if (GridItemClicked != null)
            {
                GridItemClicked(this, e);
            }
        }

#region Members

        /// <summary>
        /// List order sets tile position: index n goes to row n / Cols and column n % Cols. Null
        /// entries are skipped when drawing and leave an empty cell.
        /// </summary>
        public List<TuxedoCommandBarItem> GridItems = new List<TuxedoCommandBarItem>();
        /// <summary>
        /// When set, an unselected tile whose image and text do not fit drops its text even on a
        /// landscape screen.
        /// </summary>
        public bool OverrideDeviceCheck = false;

        protected DBGraphics memGraphics = new DBGraphics();
        /// <summary>
        /// Enlarged rectangle of the selected tile from the last paint that drew it; a press inside
        /// it is left for the release to fire.
        /// </summary>
        protected Rectangle rcSelectedTile = Rectangle.Empty;

        /// <summary>
        /// Set by DrawGrid on every paint; OnPaint reads them afterwards to place the enlarged
        /// tile.
        /// </summary>
        protected int TileWidth;
		protected int TileHeight;

        /// <summary>
        /// Not range-checked on assignment; NotifySelected and OnPaint index GridItems with it.
        /// </summary>
        protected int SelectedNdx;
        /// <summary>
        /// Decides whether OnPaint draws the enlarged selected tile.
        /// </summary>
        protected bool ControlHasFocus = false;

        public int Rows = 3;
        public int Cols = 3;

        /// <summary>
        /// Normal and _sel versions of four edges and four corners, loaded together on first paint.
        /// </summary>
        protected Bitmap ImgN_sel, ImgN, ImgS_sel, ImgS, ImgE_sel, ImgE, ImgW_sel, ImgW;
		protected Bitmap ImgNE_sel, ImgNE, ImgNW_sel, ImgNW, ImgSE_sel, ImgSE, ImgSW_sel, ImgSW;

        private System.ComponentModel.IContainer components = null;

#endregion
        public TuxedoGrid()
        {
#region Control Constructor - Do not modify this code!

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

#endregion

        }

#region public functions

        /// <summary>
        /// Resets selection to the first cell and empties GridItems.
        /// </summary>
        public void Initialize()
        {
            SetSelectedIndex(0);
            GridItems.Clear();
        }
        public void SetSelectedIndex(int ndx)
        {
            SelectedNdx = ndx;
        }

        public int GetSelectedIndex()
        {
            return SelectedNdx;
        }

        public void SetSelectedIndexToStart()
        {
            SetSelectedIndex(0);
            Invalidate();
        }

        /// <summary>
        /// With an empty list this sets -1.
        /// </summary>
        public void SetSelectedIndexToEnd()
        {
            SetSelectedIndex(GridItems.Count - 1);
            Invalidate();
        }

        /// <summary>
        /// Throws if SelectedNdx is outside GridItems, for example when the list is empty.
        /// </summary>
        private void NotifySelected()
        {
            TuxedoCommandBarItem s = GridItems[SelectedNdx];
           OnGridItemClicked(new TuxedoCommandBarEventArgs(s));
        }
        #endregion

#region private functions
        /// <summary>
        /// Loads by embedded resource name; OnPaint calls this only while ImgN is still null.
        /// </summary>
        private void LoadImages()
        {
            ImgN_sel = Utility.LoadImage("ExpressResources.Shared.N_sel.png");
            ImgN = Utility.LoadImage("ExpressResources.Shared.N.png");

            ImgS_sel = Utility.LoadImage("ExpressResources.Shared.S_sel.png");
            ImgS = Utility.LoadImage("ExpressResources.Shared.S.png");

            ImgE_sel = Utility.LoadImage("ExpressResources.Shared.E_sel.png");
            ImgE = Utility.LoadImage("ExpressResources.Shared.E.png");
            ImgW_sel = Utility.LoadImage("ExpressResources.Shared.W_sel.png");
            ImgW = Utility.LoadImage("ExpressResources.Shared.W.png");

            ImgNE_sel = Utility.LoadImage("ExpressResources.Shared.NE_sel.png");
            ImgNE = Utility.LoadImage("ExpressResources.Shared.NE.png");

            ImgNW_sel = Utility.LoadImage("ExpressResources.Shared.NW_sel.png");
            ImgNW = Utility.LoadImage("ExpressResources.Shared.NW.png");

            ImgSE_sel = Utility.LoadImage("ExpressResources.Shared.SE_sel.png");
            ImgSE = Utility.LoadImage("ExpressResources.Shared.SE.png");

            ImgSW_sel = Utility.LoadImage("ExpressResources.Shared.SW_sel.png");
            ImgSW = Utility.LoadImage("ExpressResources.Shared.SW.png");
        }
        #endregion

        #region mouse event handlers
        /// <summary>
        /// A press on the already selected tile does nothing here, leaving it to MouseUp. A press
        /// on another tile selects it and repaints at once, so the enlarged tile and rcSelectedTile
        /// are in place before the release.
        /// </summary>
        private void TuxedoGrid_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (!rcSelectedTile.Contains(e.X, e.Y))
            {
                for (int ndx = 0; ndx < GridItems.Count; ndx++)
                {
                    TuxedoCommandBarItem s = GridItems[ndx];
                    if (s != null && s.RcTile.Contains(e.X, e.Y))
                    {
                        SelectedNdx = ndx;
                        ControlHasFocus = true;
                        Invalidate();
                        Update();
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Fires only when the release falls inside the enlarged selected tile; since MouseDown has
        /// already enlarged a newly pressed tile around the point, one tap both selects and fires
        /// it.
        /// </summary>
        private void TuxedoGrid_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (rcSelectedTile.Contains(e.X, e.Y))
            {
                NotifySelected();
            }
        }
#endregion

#region interface implementation

        #region ISupportTabbing
        /// <summary>
        /// Moves one row up; with Cols 3, index 4 goes to 1, while index 2 returns false because 2
        /// - 3 is negative.
        /// </summary>
        public bool MoveUp()
        {
            if (SelectedNdx - Cols < 0)
            {
                return false;
            }
            SelectedNdx -= Cols;
            Invalidate();
            return true;
        }
        /// <summary>
        /// Moves one row down only if that cell holds an item: with 5 items and Cols 3, index 1
        /// goes to 4, but index 2 returns false since 5 is not below the count.
        /// </summary>
        public bool MoveDown()
        {
            if ((SelectedNdx + Cols) >= GridItems.Count)
            {
                return false;
            }
            SelectedNdx += Cols;
            Invalidate();
            return true;
        }

        /// <summary>
        /// Without the rocker flag movement stops at column 0; with it the index just decreases,
        /// wrapping to the end of the row above. With Cols 3, index 3 is column 0, so
        /// MoveLeft(false) returns false and MoveLeft(true) selects 2.
        /// </summary>
        public bool MoveLeft(bool bRocker)
        {
            if (!bRocker)
            {
                int row = 0, col = 0;
                ConvertNdxToRowCol(SelectedNdx, ref row, ref col);
                if (0 == col)
                    return false;
            }
            if (SelectedNdx > 0)
            {
                SelectedNdx--;
                Invalidate();
                return true;
            }
            return false;
        }

        /// <summary>
        /// bRocker is not read: the index moves on even from the last column, wrapping to the start
        /// of the next row, and stops only at the last item.
        /// </summary>
        public bool MoveRight(bool bRocker)
        {
            if (SelectedNdx < GridItems.Count - 1)
            {
                SelectedNdx++;
                Invalidate();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fires the selected item whether or not the control has focus, then returns true.
        /// </summary>
        public bool Action()
        {
            NotifySelected();
            return true;
        }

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

        public bool HandleKey(System.Windows.Forms.KeyEventArgs e)
        {
            return false;
        }

        #endregion

        #region IKeyCommandHandler


        /// <summary>
        /// The move calls' return values are ignored, and the control repaints after every key,
        /// including keys nothing handles.
        /// </summary>
        public void TuxedoGrid_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {

            if(e.KeyCode == Keys.Up)
            {
                MoveUp();
            }
            else if(e.KeyCode == Keys.Down)
            {
                MoveDown();
            }
            else if(e.KeyCode == Keys.Left)
            {
                MoveLeft(false);
            }
            else if(e.KeyCode == Keys.Right)
            {
                MoveRight(false);
            }
            else if(e.KeyCode == Keys.Return)
            {
                NotifySelected();
            }
            else
            {
                HandleKey(e);
            }
            Invalidate();

        }
        #endregion


        #endregion

#region drawing stuff
        /// <summary>
        /// Empty because DrawGrid recomputes tile sizes from the client area on every paint.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
        }
        /// <summary>
        /// Empty so the background is not erased separately; OnPaint fills the client area in white
        /// itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            
        }


		protected override void OnPaint(PaintEventArgs pe)
		{
            // ImgN stands for the whole bitmap set: if it is null, all are loaded.
            if (null == ImgN)
                LoadImages();

            memGraphics.CreateDoubleBuffer(pe.Graphics, this.ClientRectangle.Width, this.ClientRectangle.Height);

            Graphics g = pe.Graphics;

            if (memGraphics.CanDoubleBuffer())
                g = memGraphics.g;

            // fill background with white
            g.FillRectangle(Constants.WhiteBrush, this.ClientRectangle);

            DrawGrid(g);

            if (memGraphics.CanDoubleBuffer())
            {
                memGraphics.Render(pe.Graphics);
            }


            // The enlarged selected tile is drawn after the buffer is rendered, straight onto the
            // screen graphics, so it overlays the tiles around it instead of being covered by the
            // buffer.
            g = pe.Graphics;
            
            if (GridItems.Count > 0 && ControlHasFocus)
            {
                Rectangle rcTile = new Rectangle();
                int ndx = SelectedNdx;
                TuxedoCommandBarItem s = GridItems[ndx];

                int row = 0;
                int col = 0;
                ConvertNdxToRowCol(ndx, ref row, ref col);

                // Starts from the tile's normal cell, placed as DrawGrid places it.
                rcTile.Y = ClientRectangle.Y + (row * TileHeight);
                rcTile.Height = TileHeight;
                rcTile.X = ClientRectangle.X + (col * TileWidth);
                rcTile.Width = TileWidth;

                // inflate the selected rect so it occupies a bounding area around the
                // regular grid - this gives the impression the cell rects are equal in size,
                // while really the selected rects are bigger than the regular rects...
                double tileGrowY = .4;
                double tileGrowX = .4;
                if (Configuration.UseMotoQLogic)
                {
                    tileGrowY = .45;
                    tileGrowX = .25;
                }
                // Each half-growth is the grow factor times the tile size, halved and truncated.
                // With TileWidth 80, TileHeight 60 and factor .4: nHalfGrowX = 16 and nHalfGrowY =
                // 12.
                int nHalfGrowY = (int)((tileGrowY * TileHeight) / 2.0);
                int nHalfGrowX = (int)((tileGrowX * TileWidth) / 2.0);
                // The tile is widened further if the wider long text plus 8 pixels of padding
                // exceeds the tile plus the default growth. Continuing the example, a widest text
                // of 112 gives 120, diffWidth 40 exceeds 32, so nHalfGrowX becomes 20 and the tile
                // grows to 120.
                SizeF szWidest = g.MeasureString(s.LongText1, Constants.FontBold);
                float w = g.MeasureString(s.LongText2, Constants.FontBold).Width;
                szWidest.Width = (int)Math.Max(szWidest.Width, w) + 8;    //padding
                int desiredWidth = 2 * nHalfGrowX;
                int diffWidth = (int)szWidest.Width - rcTile.Width;
                if (diffWidth > desiredWidth)
                {
                    nHalfGrowX = (int)(diffWidth / 2.0);
                }

        
                // Growth keeps the tile inside the grid: the first column grows right only, the
                // last column is shifted left by the full growth, and middle columns grow equally
                // both ways. Rows follow the same rule vertically.
                rcTile.Width = rcTile.Width + (2 * nHalfGrowX);
                if (col == Cols - 1) // far right
                {
                    rcTile.X -= (2 * nHalfGrowX);
                }
                else if (col != 0)          // middle
                {
                    rcTile.X -= nHalfGrowX;
                }
                if (row == 0)
                {
                    rcTile.Height = rcTile.Height + (2 * nHalfGrowY);
                }
                else if (row == Rows - 1)
                {
                    rcTile.Y -= (2 * nHalfGrowY);
                    rcTile.Height = rcTile.Height + (2 * nHalfGrowY);
                }
                else
                {
                    rcTile.Y -= nHalfGrowY;
                    rcTile.Height = rcTile.Height + (2 * nHalfGrowY);
                }

                // The remainder pixels that DrawGrid gives to the last row and column are added
                // here too, so the enlarged tile reaches the same edge.
                int extraWidth = ClientRectangle.Width % Cols;
                int extraHeight = ClientRectangle.Height % Rows;

                if (row == Rows - 1)
                    rcTile.Height += extraHeight;
                if (col == Cols -1)
                    rcTile.Width += extraWidth;
                
                DrawButton(pe.Graphics, rcTile, s, true);
                // Remembered for the mouse handlers.
                rcSelectedTile = rcTile;
            }
		}


        /// <summary>
        /// Draws one tile: a white fill, a frame from the edge and corner bitmaps, the item's image
        /// centered across, and below it one line of Text when unselected or LongText1 and
        /// LongText2 when selected. Text is dark blue when selected and gray otherwise unless the
        /// item supplies its own TextColor. The final rectangle is written back to item.RcTile.
        /// </summary>
        protected void DrawButton(Graphics g, Rectangle rcTile, TuxedoCommandBarItem item, bool selected)
        {
            // get images
            Bitmap bmpN = selected ? ImgN_sel : ImgN;
            Bitmap bmpS = selected ? ImgS_sel : ImgS;
            Bitmap bmpE = selected ? ImgE_sel : ImgE;
            Bitmap bmpW = selected ? ImgW_sel : ImgW;
            Bitmap bmpNE = selected ? ImgNE_sel : ImgNE;
            Bitmap bmpNW = selected ? ImgNW_sel : ImgNW;
            Bitmap bmpSE = selected ? ImgSE_sel : ImgSE;
            Bitmap bmpSW = selected ? ImgSW_sel : ImgSW;

            Color color = selected ? Color.FromArgb(11, 28, 112) : Color.FromArgb(130, 130, 130);
            if (item.UseTextColor)
            {
                color = item.TextColor;
            }

            SolidBrush brush = new SolidBrush(color);

            // fill background with white
            g.FillRectangle(Constants.WhiteBrush, rcTile);

            // draw N and S edges
            for (int x = rcTile.Left + bmpNW.Width; x < (rcTile.Right - bmpNE.Width); x += bmpN.Width)
            {
                // watch out for going past the end of the grid rect
                if (x + bmpN.Width > rcTile.Right)
                    x = rcTile.Right - bmpN.Width;

                // Edge pieces repeat between the corners; the last piece is pulled back to end at
                // the tile's edge rather than overrun it, which also ends the loop.
                g.DrawImage(bmpN, x, rcTile.Top);
            }
            for (int x = rcTile.Left + bmpNW.Width; x < (rcTile.Right - bmpNE.Width); x += bmpS.Width)
            {
                // watch out for going past the end of the grid rect
                if (x + bmpS.Width > rcTile.Right)
                    x = rcTile.Right - bmpS.Width;

                g.DrawImage(bmpS, x, rcTile.Bottom - bmpS.Height);
            }

            // draw E and W edges
            for (int y = rcTile.Top + bmpNW.Height; y < (rcTile.Bottom - bmpSW.Height); y += bmpW.Height)
            {
                // watch out for going past the end of the grid rect
                if (y + bmpW.Height > rcTile.Bottom)
                    y = rcTile.Bottom - bmpW.Height;

                g.DrawImage(bmpW, rcTile.Left, y);
            }
            for (int y = rcTile.Top + bmpNW.Height; y < (rcTile.Bottom - bmpSW.Height); y += bmpE.Height)
            {
                // watch out for going past the end of the grid rect
                if (y + bmpE.Height > rcTile.Bottom)
                    y = rcTile.Bottom - bmpE.Height;

                g.DrawImage(bmpE, rcTile.Right - bmpE.Width, y);
            }
            // draw corners
            g.DrawImage(bmpNW, rcTile.Left, rcTile.Top);
            // Corners go on last so they cover the ends of the repeated edge pieces.
            g.DrawImage(bmpNE, rcTile.Right - bmpNE.Width, rcTile.Top);
            g.DrawImage(bmpSW, rcTile.Left, rcTile.Bottom - bmpSW.Height);
            g.DrawImage(bmpSE, rcTile.Right - bmpSE.Width, rcTile.Bottom - bmpSE.Height);

            // now draw the image/text

            Font font = new Font("Arial", 7, FontStyle.Bold);
            // Height of one text line in the tile font, measured with letters that reach above and
            // below the baseline.
            SizeF charSz = g.MeasureString("AaYy", font);

            int imageTop = rcTile.Top;
            Image bmpImage = item.BmpImage;
            
            // Smaller images are swapped in for short tiles: below ScaleY(80) for the selected
            // tile and below ScaleY(70) for unselected ones.
            if  (rcTile.Height < Configuration.ScaleY(80))
            {
                if  (selected)
                {
                    bmpImage = item.BmpSmall;
                }
            }
            if (rcTile.Height < Configuration.ScaleY(70))
            {
                if (!selected)
                {
                    bmpImage = item.BmpSmall;
                }
            }
            // Selected tiles start in two-line mode, unselected ones with one line of text.
            bool bLargeMode = selected;
            bool bThereIsText = !selected;

            int sourceHeight = 0;

            if (null != bmpImage)
            {
                sourceHeight = bmpImage.Height;
            }


			// Space needed is the image height plus one text line plus ScaleY(2), plus a second
			// line in two-line mode.
			int totalHeight = sourceHeight + (int)charSz.Height + Configuration.ScaleY(2);
				// add extra for the 2nd line of a long icon
            if (bLargeMode)
            {
				totalHeight += (int)charSz.Height;
            }

			// If that does not fit, two-line mode falls back to one line of Text, and to the image
			// alone if even that is too tall. An unselected tile loses its text when
			// OverrideDeviceCheck is set or the screen is not landscape; on a landscape screen it
			// keeps the text and shifts down one pixel.
			if (totalHeight > rcTile.Height)
			{
				if (bLargeMode)
				{
					totalHeight -= (int)charSz.Height;
					bLargeMode = false;
					bThereIsText = true;
					if (totalHeight > rcTile.Height)
					{
						bThereIsText = false;
					}
				}
                else if (OverrideDeviceCheck)
                {
                    bThereIsText = false;
                }
				else if (!Configuration.IsLandscapeScreen)
				{
					bThereIsText = false;
				}
				else
				{
					rcTile.Y += 1;
				}
			}

			// An empty Text leaves nothing to draw, so the image is centered alone.
			if (bThereIsText && item.Text.Equals(string.Empty))
			{
				bThereIsText = false;
			}

            // Image and text are centered vertically as one block. Example: an 80-pixel tile,
            // 32-pixel image and 12-pixel text line in one-line mode give (80 - 32 - 12) / 2 = 18,
            // so the image starts 18 pixels below the top.
            if (bLargeMode)
            {
                imageTop = rcTile.Top + ((rcTile.Height - sourceHeight - (2 * (int) charSz.Height)) / 2);
            }
            else if (bThereIsText)
            {
                imageTop = rcTile.Top + ((rcTile.Height - sourceHeight - (int)charSz.Height) / 2);
            }
            else
            {
                imageTop = rcTile.Top + ((rcTile.Height - sourceHeight) / 2);
            }
            if (null != bmpImage)
            {
                Utility.DrawImageTransparent(g, bmpImage, rcTile.Left + ((rcTile.Width / 2) - (bmpImage.Width / 2)), imageTop);
            }

            // now draw the text
            Rectangle rcText = rcTile;
            // The text area runs from below the image to ScaleY(4) above the tile bottom.
            rcText.Y = imageTop + sourceHeight;
            rcText.Height = rcTile.Bottom - Configuration.ScaleY(4) - rcText.Y;

            if (bThereIsText)
            {
                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Center;
                sf.FormatFlags = StringFormatFlags.NoWrap;
                sf.LineAlignment = StringAlignment.Center;

                g.DrawString(item.Text, font, brush, rcText, sf);
            }
            else if (bLargeMode)
            {
                // The text area is split at half its height: LongText1 sits at the bottom of the
                // upper half and LongText2 on one line starting at the split, so the two lines
                // meet in the middle.
                int nSplit = rcText.Height / 2;
                Rectangle rcText2 = rcText;
                rcText.Height = nSplit;
                rcText2.Y = rcText.Bottom;
                rcText2.Height = (int)charSz.Height;
                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Center;
                sf.FormatFlags = StringFormatFlags.NoWrap;
                sf.LineAlignment = StringAlignment.Far;

                g.DrawString(item.LongText1, font, brush, rcText, sf);
                sf.Alignment = StringAlignment.Center;
                sf.FormatFlags = StringFormatFlags.NoWrap;
                sf.LineAlignment = StringAlignment.Near;

                g.DrawString(item.LongText2, font, brush, rcText2, sf);

            }

            // Stored with any shift applied above; the mouse handlers hit-test against it.
            item.RcTile = rcTile;

            // Brush and font are created on each call and released here.
            brush.Dispose();
            font.Dispose();

        }

        /// <summary>
        /// Tile size is the client size divided by Rows and Cols, truncated, and the remainder goes
        /// to the last row and column so the tiles fill the area. Example: a width of 241 with 3
        /// columns gives 80-pixel tiles and an 81-pixel last column.
        /// </summary>
        protected void DrawGrid(Graphics g)
        {
            Rectangle rcTile = new Rectangle();

            TileWidth = this.ClientRectangle.Width / Cols;
            TileHeight = this.ClientRectangle.Height / Rows;

            int extraWidth = ClientRectangle.Width % Cols;
            int extraHeight = ClientRectangle.Height % Rows;

            for (int ndx = 0; ndx < GridItems.Count; ndx++)
            {
                TuxedoCommandBarItem s = GridItems[ndx];

                if (null != s)
                {

                    int row = 0;
                    int col = 0;
                    ConvertNdxToRowCol(ndx, ref row, ref col);

                    rcTile.Y = ClientRectangle.Y + (row * TileHeight);
                    rcTile.Height = TileHeight;
                    rcTile.X = ClientRectangle.X + (col * TileWidth);
                    rcTile.Width = TileWidth;

                    if (row == Rows - 1)
                        rcTile.Height += extraHeight;
                    if (col == Cols - 1)
                        rcTile.Width += extraWidth;
                    DrawButton(g, rcTile, s, false);
                }
            }
        }

        /// <summary>
        /// Row-major: with Cols 3, index 7 is row 2, column 1.
        /// </summary>
        protected void ConvertNdxToRowCol(int ndx, ref int row, ref int col)
        {
            row = ndx / Cols;
            col = ndx % Cols;
        }


#endregion

#region Windows Form Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
            // memGraphics is released whether or not disposing is true, and nulled so a second
            // call skips it.
            if (null != memGraphics)
            {
                memGraphics.Dispose();
                memGraphics = null;
            }
            if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TuxedoGrid
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Name = "TuxedoGrid";
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TuxedoGrid_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TuxedoGrid_MouseUp);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
