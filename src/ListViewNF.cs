using System.Windows.Forms;

/// <summary>
/// ListView with double buffering to avoid flicker
/// </summary>
class ListViewNF : ListView
{
    public ListViewNF()
    {
        // Painting everything in WM_PAINT into an off-screen buffer removes the flicker of the
        // item redraws; the erase message filtered below is handled separately.
        SetStyle(ControlStyles.AllPaintingInWmPaint |
                   ControlStyles.OptimizedDoubleBuffer, true);
        // Without this style OnNotifyMessage is never called, so the WM_ERASEBKGND filter below
        // would have no effect.
        SetStyle(ControlStyles.EnableNotifyMessage, true);
    }
    protected override void OnNotifyMessage(Message m)
    {
        //Filter out the WM_ERASEBKGND message
        if (m.Msg != 0x14)
        {
            base.OnNotifyMessage(m);
        }
    }
}
