/*
 * Writes text lines to a file in a chosen encoding, using the reader's open/write/close order and
 * its return codes 0 and 5, with errors in z.err_s.
 */
using System;
using System.IO;
using System.Text;
public class
ic_write
	{
	private ic_z z;
	private int sw		= 0;//open状態かどうか
	public string file_s	= "";//ファイル名
	private FileStream fs = null;
	private StreamWriter stream_writer_o = null;

	public	 
	ic_write(ic_z i_z)
		{
		z				= i_z;
		}
	
	public int
	write (string i_data_s)
		{
		if(0 == sw)
			{
			z.err_s	= "Write/Not Open";
			return 5;
			}
		try	{
			stream_writer_o.WriteLine(i_data_s);	//出力
			}
		catch(Exception e_o)
			{
			z.err_s = "write(" + file_s + ")" + e_o.Message;
			this.close();
			return 5;
			}
		return 0;
		}
	public int
	open(string i_file_s, string i_append_s,string i_encoding_s)
		{
		if(1 == sw)
			{
			z.err_s	= "write("+i_file_s+")"+"/Already open";
			return 5;
			}

		file_s=i_file_s;  //ファイル名設定

		Encoding encoding_o	= z.encoding(i_encoding_s);
		if(null == encoding_o)	return 5;

		try	{
			// "ADD" appends, "OT" truncates or creates, and any other value uses CreateNew, so
			// open returns 5 if the file already exists.
			fs = File.Open(file_s, "ADD" == i_append_s
			? FileMode.Append
			: ("OT" == i_append_s ? FileMode.Create : FileMode.CreateNew),
				FileAccess.Write, FileShare.Read);
			stream_writer_o = new StreamWriter(fs, encoding_o);
			}
		catch(Exception e_o)
			{
			z.err_s = "write(" + file_s + ")" + e_o.Message;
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
			// Closing the writer first flushes its buffered text into fs; errors on close are
			// ignored, and sw is cleared either way.
			if(null != stream_writer_o)
				{
				stream_writer_o.Close();//ファイルクローズ
				stream_writer_o = null;
				}
			}
		catch(Exception /*e_o*/)
			{}
		try	{
			if(null != fs)
				{
				fs.Close();//ファイルクローズ
				fs = null;
				}
			}
		catch(Exception /*e_o*/)
			{}
		sw = 0;
		}
	}
