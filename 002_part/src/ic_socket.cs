using System;

// messages between windows (SEND / RECEIVE) and requests to the server service I5SRVC
public class ic_socket
{
  public ic_socket()
    {
    }

  public void receive_cancel()
    {
    }

  public int receive(string i_id_s, ic_z z)
    { z.err_s = "RECEIVE(" + i_id_s + ") not there yet";
      return 5;
    }

  public int send(string i_id_s, string i_opt2_s, string i_opt3_s, ic_z z)
    { z.err_s = "SEND(" + i_id_s + ") not there yet";
      return 5;
    }

  public int client(string i_cmd_s, string i_lang_system_s, string i_real_test_s, string i_system_s, string i_job_s,
                    string i_send1_s, string i_send2_s, string i_server_name_s, string i_local_path_s, ic_z z)
    { z.err_s = i_cmd_s + " not there yet";
      return 5;
    }
}
