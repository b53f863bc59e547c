using System.Windows.Forms;
using PEXShared.Miscellaneous;
using PEXShared.Interfaces;


namespace DraroDor.Controls
{
    public delegate void GridItemClicked(object sender, PEXShared.Controls.TuxedoCommandBarEventArgs e);
}
