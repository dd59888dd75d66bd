using System.Windows.Forms;

// scroll bars of ic_sc: never take the focus, so every key stays with the grid
public class ic_xbar : HScrollBar
{
  public ic_xbar()
    { TabStop = false;
      SetStyle(ControlStyles.Selectable, false);
    }
}

public class ic_ybar : VScrollBar
{
  public ic_ybar()
    { TabStop = false;
      SetStyle(ControlStyles.Selectable, false);
    }
}
