/*
 * Fills a list with the alerts from AlertSettings that have not expired and paints each row as a
 * single line holding its title, in bold while the alert is unread.
 */
using System.Drawing;
using System.Collections.Generic;
using PEXShared.Data;
using PEXShared.Miscellaneous;
using DraroDor.Data;
using PEXShared.Handler_Support;

namespace DraroDor.Handler_Support
{
    public class AlertsListHandler : BaseListHandler
    {
        public AlertsListHandler()
        {
            Reload();
        }

        /// <summary>
        /// Clear runs first so repeated calls replace the rows instead of appending to them;
        /// expired alerts are filtered out only at load time.
        /// </summary>
        public void Reload()
        {
            Clear();
            List<AlertItem> items = AlertSettings.Instance.Items;
            foreach (AlertItem item in items)
            {
                if (!item.IsExpired()) _Items.Add(item);
            }
        }

        protected override void OnDrawItem(Graphics g, Rectangle rc, int ndx, int OrigNdx)
        {
            // A row that is not an AlertItem yields null here and is drawn with the no-messages
            // text in the normal font.
            AlertItem item = _Items[ndx] as AlertItem;

            Brush TextBrush = Constants.BlackBrush;
            Font font = Constants.FontNormal;
            if (item == null || item.Read == true)
            {
                font = Constants.FontNormal;
            }
            else
            {
                font = Constants.FontBold;
            }

            StringFormat sf = new StringFormat();
            // The text is inset 5 pixels on each side and centered vertically; a one-pixel
            // separator is drawn along the row's last pixel line.
            Rectangle rcText = rc;
            rcText.Width -= 10;
            rcText.X += 5;
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Center;
            if (item == null)
            {
                g.DrawString(Strings.NoMessagesAvailable, font, TextBrush, rcText, sf);
            }
            else
            {
                g.DrawString(item.Title, font, TextBrush, rcText, sf);
            }
            sf.Dispose();
            g.DrawLine(Constants.SeparatorLinePen, 0, rc.Bottom - 1, rc.Right, rc.Bottom - 1);
        }
    }

}
