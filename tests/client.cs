using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Starts the client the way ic_sc.Main does, in an I tree of its own, and drives it through its
// own key handling.
public class client : IDisposable
{
  public static readonly string ROOT_S = Path.GetFullPath(Path.Combine(
      Path.GetDirectoryName(typeof(client).Assembly.Location), "../../../.."));
  public string drive_s;
  public ic_form form_o;
  public ic_sc sc_o;
  public ic_z z;
  public ArrayList dialog_a = new ArrayList();
  Timer dialog_timer_o = new Timer();

  // A fresh I tree: BIN with the shipped files, TMP as the working folder.
  public static string tree()
    { string drive_s = Path.Combine(Path.GetTempPath(), "ic_test_" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(Path.Combine(drive_s, "I/TMP"));
      Directory.CreateDirectory(Path.Combine(drive_s, "I/BIN"));
      foreach (string s in Directory.GetFiles(Path.Combine(ROOT_S, "002_part/I/BIN")))
          File.Copy(s, Path.Combine(drive_s, "I/BIN", Path.GetFileName(s)));
      Environment.SetEnvironmentVariable("SystemDrive", drive_s);
      Directory.SetCurrentDirectory(Path.Combine(drive_s, "I/TMP"));
      return drive_s;
    }

  // The I5SRVC stand-in, started on an I tree; it has answered once it prints its first line.
  public static System.Diagnostics.Process service(string i_drive_s)
    { System.Diagnostics.ProcessStartInfo info_o = new System.Diagnostics.ProcessStartInfo("mono",
          Path.Combine(Path.GetDirectoryName(typeof(client).Assembly.Location), "I5SRVC.exe"));
      info_o.UseShellExecute = false;
      info_o.RedirectStandardOutput = true;
      info_o.EnvironmentVariables["SystemDrive"] = i_drive_s;
      System.Diagnostics.Process p = System.Diagnostics.Process.Start(info_o);
      p.StandardOutput.ReadLine();
      return p;
    }

  // Writes a program file into the tree's TMP folder and returns its path.
  public string file(string i_name_s, string i_text_s)
    { string s = Path.Combine(drive_s, "I/TMP", i_name_s);
      File.WriteAllText(s, i_text_s);
      return s;
    }

  public client(string[] i_arg_sx, Action<client> i_before_o = null)
    { drive_s = tree();
      if (null != i_before_o)
          i_before_o(this);
      start(i_arg_sx);
    }

  // A program text started in file mode as NAME_EN.TXT.
  public client(string i_name_s, string i_text_s)
    { drive_s = tree();
      start(new string[] {file(i_name_s, i_text_s)});
    }

  void start(string[] i_arg_sx)
    { dialog_timer_o.Interval = 100;
      dialog_timer_o.Tick += new EventHandler(dialog);
      dialog_timer_o.Start();
      form_o = new ic_form(i_arg_sx);
      sc_o = (ic_sc)form_o.Controls[0];
      form_o.Show();
      Application.DoEvents();
      z = (ic_z)typeof(ic_sc).GetField("z", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sc_o);
    }

  // An error dialog is answered OK, and its text kept.
  void dialog(object i_o, EventArgs i_e)
    { foreach (Form f in new ArrayList(Application.OpenForms))
          if ("MessageBoxForm" == f.GetType().Name && DialogResult.None == f.DialogResult)
            { FieldInfo t = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
              dialog_a.Add(null == t ? f.Text : (string)t.GetValue(f));
              f.DialogResult = DialogResult.OK;
              return;
            }
    }

  public void key(Keys i_keys_o)
    { typeof(ic_sc).GetMethod("key_down", BindingFlags.NonPublic | BindingFlags.Instance, null,
          new Type[] {typeof(object), typeof(PreviewKeyDownEventArgs)}, null)
        .Invoke(sc_o, new object[] {sc_o, new PreviewKeyDownEventArgs(i_keys_o)});
      Application.DoEvents();
    }

  // A left click on a screen line and column, the window already having the focus.
  public void click(int i_y, int i_x)
    { MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, i_x * z.x_font, (i_y - 1) * z.y_font + 1, 0);

      z.sw_focus = z.FOCUS_ON_TO_ON;
      foreach (string s in new string[] {"mouse_down", "mouse_up"})
          typeof(ic_sc).GetMethod(s, BindingFlags.NonPublic | BindingFlags.Instance, null,
              new Type[] {typeof(object), typeof(MouseEventArgs)}, null).Invoke(sc_o, new object[] {sc_o, e});
      Application.DoEvents();
    }

  public void type(string i_s)
    { MethodInfo m = typeof(ic_sc).GetMethod("key_press", BindingFlags.NonPublic | BindingFlags.Instance, null,
          new Type[] {typeof(object), typeof(KeyPressEventArgs)}, null);
      foreach (char c in i_s)
        { m.Invoke(sc_o, new object[] {sc_o, new KeyPressEventArgs(c)});
          Application.DoEvents();
        }
    }

  // The value of a field of the current screen (data, set and work fields).
  public string data(string i_name_s)
    { foreach (ArrayList a in new ArrayList[] {z.program_o.data_a, z.program_o.set_a, z.program_o.work_a})
          foreach (ic_data d in a)
              if (i_name_s == d.name_s)
                  return d.data_s;
      throw new Exception("no field " + i_name_s);
    }

  // The text painted at a line, from column 1.
  public string line(int i_y)
    { string s = "";
      foreach (ic_paint p in z.program_o.paint_list_o.paint_a)
          if (i_y == p.y)
              s = s.PadRight(p.x - 1) + p.data_s;
      return s;
    }

  public void Dispose()
    { dialog_timer_o.Stop();
      try {form_o.Close(); form_o.Dispose();} catch (Exception) {}
      Application.DoEvents();
    }
}
