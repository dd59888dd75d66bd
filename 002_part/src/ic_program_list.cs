/*
 * Keeps a stack of ic_program objects and mirrors its top in z.program_o; each push or pop clears
 * z.mouse_paint_o and cancels the pending socket receive.
 */
using System;
using System.Collections;

public class ic_program_list {
  public ArrayList a = new ArrayList();

  ic_z z;

  public
  ic_program_list(ic_z i_z) {

    z = i_z;

    add_last();
  }

  public void
  del_last() {

    if (0 < a.Count) {

      z.program_o.read1_o.close();
      z.program_o.read2_o.close();
      z.program_o.write1_o.close();
      z.program_o.write2_o.close();

      a.RemoveAt(a.Count - 1);

      z.mouse_paint_o = null;

      z.socket_o.receive_cancel();
    }

    // When the last program is popped, z.program_o becomes null.
    z.program_o = 0 < a.Count ? (ic_program)a[a.Count - 1] : null;
  }

  public void
  add_last() {

    // The new program's parent is the previous top, or null for the first one.
    z.program_o = new ic_program(
      /* z */
      z,
      /* parent */
      0 < a.Count ? (ic_program)a[a.Count - 1] : null);

    a.Add(z.program_o);

    z.mouse_paint_o = null;

    z.socket_o.receive_cancel();
  }
}
