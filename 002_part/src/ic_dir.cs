/*
 * Lists the files directly inside one directory and hands them out one at a time. open takes a
 * snapshot of the list, each next call exposes one entry's name and last-write time, and close
 * resets the cursor.
 */
using System;
using System.IO;

public class
ic_dir
	{
	private ic_z z;
	private string[] file_sx;
	private int sw		= 0;
	private int cnt		= 0;
	private	int dir		= 0;
	public string file_s = "";
	public string last_write_time_s = "";
	public
	ic_dir	(ic_z i_z)
		{
			z = i_z;
		}
	public int
	next	()
		{
		// Returns 1 and closes once the list is used up or open failed, so later calls keep
		// returning 1 until open runs again.
		if (	sw==0	||
			cnt>=file_sx.Length
		)
			{
			this.close();
			return 1;
			}
		file_s			= Path.GetFileName(file_sx[cnt]);
		last_write_time_s	=z.datetime(
			Directory.GetLastWriteTime(file_sx[cnt]),0);
		cnt++;
		return 0;
		}
	public int
	open	(string i_dir_s)
		{
		this.close();
		if(	0==i_dir_s.Length	||
			z.DIR_S[0] != i_dir_s[i_dir_s.Length - 1]
		)
			i_dir_s += z.DIR_S;
		dir = i_dir_s.Length;
		try
			{
			file_sx=Directory.GetFiles(Path.GetFullPath(i_dir_s), "*");
			}
		catch(Exception e_o)
			{
			z.err_s = "dir(" + i_dir_s + ")" + e_o.Message;
			return 5;
			}
		sw=1;
		return 0;
		}
	public void
	close	()
		{
		if(	0!= sw)
			{
			cnt	= 0;
			sw	= 0;
			dir	= 0;
			file_sx.Initialize();
			file_s = "";
			last_write_time_s = "";
			}
		}
	}
