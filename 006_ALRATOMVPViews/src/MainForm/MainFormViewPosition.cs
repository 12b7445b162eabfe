/*
 * Main window geometry together with explorer pane sizes; the constructor sets Monitors to an
 * empty string rather than null and the pane sizes to zero.
 */
using System;

namespace ALRATO.MVP.Views.MainForm
{
  public class MainFormViewPosition
  {
    public MainFormViewPosition()
    {
      Monitors = String.Empty;
      DBExplorerWidth = 0;
      DBExplorerDetailsHeight = 0;
    }

    public int XPos { get; set; }
    public int YPos { get; set; }
    public int Width { get; set; }
    public int Height { get; set; }
    public bool Maximized { get; set; }
    public string Monitors { get; set; }
    public int DBExplorerWidth { get; set; }
    public int DBExplorerDetailsHeight { get; set; }
  }
}
