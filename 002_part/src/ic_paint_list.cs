/*
 * Keeps the painted cells ordered by row, then column, and repaints them in one screen or printer
 * pass. The pass threads running positions through each cell so gaps get filled, then, on screen
 * only, clears any rows left below the last cell through form_y_max.
 */
using System;
using System.Drawing;
using System.Collections;

public class
ic_paint_list
	{
	public ArrayList paint_a = new ArrayList();
	public void
	on_paint	(ic_z i_z)
		{
		// The previous Graphics is disposed and a new one is taken from i_z.sc_o; the null font
		// lets each cell use its own.
		if (null != i_z.graphics_o) i_z.graphics_o.Dispose();
		i_z.graphics_o = i_z.sc_o.CreateGraphics();
		on_paint(i_z, i_z.graphics_o, 0,
			i_z.x_font, i_z.y_font,
			null, 0, 0, 0);
		}
	public void
	on_paint	(ic_z i_z,
		Graphics i_g,int i_printer,
		float i_xx, float i_yy, Font i_font_o,
		float i_left, float i_top,float i_right)
		{
		float
		old_xx		= 0,
		old_yy		= 0,
		old_x		= 0;

		float end_x = i_z.program_o.form_x_max * (i_xx + 1);

		int i;

		for(i = 0; paint_a.Count > i; i++)
			((ic_paint)paint_a[i]).on_paint(i_z,
				ref old_xx, ref old_yy, ref old_x, end_x,
				i_g, i_printer, i_xx, i_yy, i_font_o,
				i_left, i_top, i_right);
		while(0 == i_printer && old_yy <= i_z.program_o.form_y_max)
			{
			try	{			
				i_g.FillRectangle(
					i_z.brush_ox[i_z.BACKCOLOR],
					old_x + i_left, i_yy * (old_yy - 1) - 1 + i_top, 
				 	end_x - old_x, i_yy);

				}
			catch	(Exception /*e_o*/)
				{}
			old_x = 0;
			old_yy++;
			}

		i_z.program_o.keyboard_o.caret();
		}

	public void
	@remove	(int i_y)
		{
		int i;
		for(i = 0; paint_a.Count > i; i++)
			if(i_y == ((ic_paint)paint_a[i]).y)
				{
				paint_a.RemoveAt(i);
				// Stepping back rechecks the index that the next item slid into, so adjacent cells
				// on the same row are all removed.
				i--;
				}
		}
	public void
	@add		(string i_data_s, int i_y, int i_x, int i_length,
			string i_font_s, Font i_font_o, Brush i_brush_o, ic_z i_z)
		{
		// Tabs and line breaks become '?' so each cell stays on one line.
		i_data_s = i_data_s.Replace('\t', '?');
		i_data_s = i_data_s.Replace('\r', '?');
		i_data_s = i_data_s.Replace('\n', '?');

		int i = 0;
		while(paint_a.Count > i)
			{
			ic_paint ic_paint_wk
				= (ic_paint)paint_a[i];

			// Example: with cells at (1,5) and (2,3), adding (2,1) skips the first and inserts
			// before the second; an equal (y,x) reuses the existing cell through @set.
			if(	i_y > ic_paint_wk.y ||
		       		(i_y == ic_paint_wk.y &&  i_x > ic_paint_wk.x)
		       		)
					{
					i++;
					continue;
					}
			

		     	if(i_y == ic_paint_wk.y && i_x == ic_paint_wk.x)
		     		ic_paint_wk.@set(i_y, i_x, i_length, i_data_s,
		     			i_font_s,
		     			i_font_o, i_brush_o, i_z);
		     	else
				paint_a.Insert(i, new ic_paint(i_y, i_x, i_length, i_data_s,
					i_font_s,
					i_font_o, i_brush_o, i_z));

			return;
			}
		paint_a.Add(new ic_paint(i_y, i_x, i_length, i_data_s,
					i_font_s,
					i_font_o, i_brush_o, i_z));
		}
	public void
	clear	()
		{
		paint_a.Clear();
		}

	}
