/*
 * Reads a text file line by line in a chosen encoding: call open, then read until it returns 1,
 * then close. The return codes are 0 for success, 1 for end of file and 5 for an error, with the
 * message left in z.err_s.
 */
using System;
using System.IO;
using System.Text;

public class
ic_read
	{
	private ic_z z;
	private int sw	= 0; //open状態かどうか
	private FileStream fs = null;
	private StreamReader stream_reader_o = null;
	public string file_s	= ""; //ファイル名

	public string data_s	= ""; // 内容を格納する
	public	
	ic_read(ic_z i_z)
		{
		z = i_z;
		}
	
	public int
	read ()
		{
		if(0 == sw)
			{
			z.err_s	= "read/Not Open";
			return 5;
			}
		while(true)
			{
			try	{
				data_s = stream_reader_o.ReadLine();
				}
			catch(Exception e_o)
				{
				z.err_s = "read(" + file_s + ")" + e_o.Message;
				this.close();
				return 5;
				}

			if(null == data_s)
				{
				data_s = "";
				z.err_s
				= "read(" + file_s + ")" + "At End";
				return 1;//At End
				}

			// A line made of only character 26 is skipped, and reading goes on with the next line.
			if(1 == data_s.Length && 26 == data_s[0])//^Z
				continue;

			return 0;
			}
		}
	public int
	open(string i_file_s,string i_encoding_s)
		{
		if(1 == sw)
			{
			z.err_s	= "read(" + file_s + ")" + "/Already open";
			return 5;
			}

		file_s=i_file_s;  //ファイル名設定
		
		Encoding encoding_o	= z.encoding(i_encoding_s);
		if(null == encoding_o)	return 5;

		try	{
			// FileShare.ReadWrite lets other processes keep the file open for writing while it is
			// being read.
			fs = File.Open(file_s, 
				FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			stream_reader_o
				= new StreamReader(fs, encoding_o);
			}
		catch(Exception e_o)
			{
			z.err_s = "read(" + file_s + ")" + e_o.Message;
			this.close();
			return 5;
			}

		sw = 1;
		return 0;
		}
	public void
	close()
		{
		try	{
			if(null != stream_reader_o)
				{
				stream_reader_o.Close();
				stream_reader_o = null;
				}
			}
		catch(Exception /*e_o*/)
			{}
		try	{
			if(null != fs)
				{
				fs.Close();
				fs = null;
				}
			}
		catch(Exception /*e_o*/)
			{}
		sw = 0;
		}
	}
