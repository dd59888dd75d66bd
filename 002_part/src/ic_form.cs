using System;
using System.Drawing;
using System.Windows.Forms;

// main window: holds the ic_sc grid control
public class ic_form : Form
{
  private ic_sc sc_o;

// constructor
  public ic_form(string[] arg_sx)
    { sc_o = new ic_sc(arg_sx, this);
      sc_o.Dock = DockStyle.Fill;
      FormBorderStyle = FormBorderStyle.FixedSingle;
      MaximizeBox = false;
      Controls.Add(sc_o);
      ActiveControl = sc_o;
      Move += new EventHandler(on_move);
    }

  // The owned list box follows the window.
  private void on_move(Object i_o, EventArgs i_e)
    { foreach (Form form_o in OwnedForms)
          if (form_o is ic_listbox)
              ((ic_listbox)form_o).move();
    }
}
