using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;

// messages between windows (SEND / RECEIVE) and requests to the server service I5SRVC
public class ic_socket
{
  private UdpClient udp_o     = null;
  private UdpClient receive_o = null;
  private string    id_s      = "";
  private string[]  receive_sx;
  private ic_z      z;

  public ic_socket()
    {
    }

  // Stops a waiting RECEIVE: its port is closed, and a message that comes later is not taken.
  public void receive_cancel()
    { UdpClient x_o = udp_o;
      udp_o = null;
      if (null != x_o)
          x_o.Close();
    }

  // RECEIVE{nn}: waits on the UDP port SERVICE_PORT_NO+nn of this machine, the screen goes on.
  public int receive(string i_id_s, ic_z i_z)
    { z = i_z;
      try
        { udp_o = new UdpClient();
          // Mono shares a port by default, and a shared port would take each message only once.
          udp_o.ExclusiveAddressUse = true;
          udp_o.Client.Bind(new IPEndPoint(IPAddress.Loopback, z.SERVICE_PORT_NO + Convert.ToInt32(i_id_s)));
        }
      catch (Exception e)
        { z.err_s = "RECEIVE(" + i_id_s + ")" + e.Message;
          return 5;
        }
      id_s = i_id_s;
      // RECEIVE_BEEP set sw_beep 2: the beep belongs to the message, not to TIMER.
      z.sw_beep_udp = 2 == z.sw_beep ? 1 : 0;
      if (2 == z.sw_beep)
          z.sw_beep = 0;
      udp_o.BeginReceive(new AsyncCallback(on_receive), udp_o);
      return 0;
    }

  // A datagram is: nn, the sender's language, system, job, person, computer, kind, param (tab between).
  private void on_receive(IAsyncResult i_o)
    { UdpClient x_o = (UdpClient)i_o.AsyncState;
      IPEndPoint end_o = null;
      try
        { string[] x_sx = Encoding.UTF8.GetString(x_o.EndReceive(i_o, ref end_o)).Split('\t');
          if (8 != x_sx.Length || id_s != x_sx[0])
            { x_o.BeginReceive(new AsyncCallback(on_receive), x_o);
              return;
            }
          receive_o  = x_o;
          receive_sx = x_sx;
          z.sc_o.BeginInvoke(new MethodInvoker(received));
        }
      // cancelled, or the window has closed
      catch (Exception)
        {
        }
    }

  // On the screen's thread: fills _RECEIVE_* and presses Return once the screen waits for keys.
  private void received()
    { if (receive_o != udp_o)
          return;
      z.receive_lang_s          = receive_sx[1];
      z.receive_system_s        = receive_sx[2];
      z.receive_job_s           = receive_sx[3];
      z.receive_person_s        = receive_sx[4];
      z.receive_computer_name_s = receive_sx[5];
      z.receive_s               = (receive_sx[6] + " " + receive_sx[7]).Trim();
      z.receive_sw_s            = "1";
      z.sc_o.timer_udp();
    }

  // SEND{nn}{kind}{param}: one datagram to the window waiting with RECEIVE{nn} on this machine.
  public int send(string i_id_s, string i_opt2_s, string i_opt3_s, ic_z i_z)
    { byte[] x_bx = Encoding.UTF8.GetBytes(i_id_s + "\t" + i_z.lang_s + "\t" + i_z.system_s + "\t" + i_z.job_s + "\t"
                                          + i_z.person_s + "\t" + i_z.computer_s + "\t"
                                          + i_opt2_s.Replace('\t',' ') + "\t" + i_opt3_s.Replace('\t',' '));
      try
        { using (UdpClient x_o = new UdpClient())
              x_o.Send(x_bx, x_bx.Length, new IPEndPoint(IPAddress.Loopback, i_z.SERVICE_PORT_NO + Convert.ToInt32(i_id_s)));
        }
      catch (Exception e)
        { i_z.err_s = "SEND(" + i_id_s + ")" + e.Message;
          return 5;
        }
      return 0;
    }

  // A request to I5SRVC on the server: SERVER_PUT sends the file send2 (from local_path) into the folder
  // send1, SERVER_GET brings send1\send2 back into local_path, SERVER_BAT runs the batch line send2 there
  // (send1 names the station), NOTICE leaves send1 and send2 in the server's notice log. The request is the strings
  // cmd, lang_system, real_test, system, job, send1, send2 and the file's bytes; the answer is the return
  // code, the message and the file's bytes.
  public int client(string i_cmd_s, string i_lang_system_s, string i_real_test_s, string i_system_s, string i_job_s,
                    string i_send1_s, string i_send2_s, string i_server_name_s, string i_local_path_s, ic_z z)
    { int rc;
      string msg_s;
      byte[] x_bx = new byte[0];
      try
        { if ("SERVER_PUT" == i_cmd_s)
              x_bx = File.ReadAllBytes(Path.Combine(i_local_path_s, i_send2_s));
          using (TcpClient tcp_o = new TcpClient(i_server_name_s, z.SERVICE_PORT_NO))
            { BinaryWriter write_o = new BinaryWriter(tcp_o.GetStream());
              BinaryReader read_o  = new BinaryReader(tcp_o.GetStream());
              foreach (string s in new string[] {i_cmd_s, i_lang_system_s, i_real_test_s, i_system_s, i_job_s, i_send1_s, i_send2_s})
                  write_o.Write(s);
              write_o.Write(x_bx.Length);
              write_o.Write(x_bx);
              write_o.Flush();
              rc    = read_o.ReadInt32();
              msg_s = read_o.ReadString();
              x_bx  = read_o.ReadBytes(read_o.ReadInt32());
            }
          if (0 == rc && "SERVER_GET" == i_cmd_s)
              File.WriteAllBytes(Path.Combine(i_local_path_s, Path.GetFileName(i_send2_s)), x_bx);
        }
      catch (Exception e)
        { rc    = 5;
          msg_s = e.Message;
        }
      if (0 == rc)
          return 0;
      z.err_s = z.SERVICE_NAME_S + "(" + i_server_name_s + ":" + z.SERVICE_PORT_NO + ") " + i_cmd_s
              + "{" + i_send1_s + "}{" + i_send2_s + "} " + msg_s;
      return 5;
    }
}
