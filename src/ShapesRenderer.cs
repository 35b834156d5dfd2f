/*
 * Draws a straight line into a texture with integer Bresenham-style stepping along the longer
 * axis. An error term decides when to also step on the shorter axis.
 */
using UnityEngine;

public class ShapesRenderer
{
	
	public static void DrawLine(Texture2D tex, Vector2 p1, Vector2 p2, Color color)
	{
		int x1 = (int)p1.x;
		int y1 = (int)p1.y;
		int x2 = (int)p2.x;
		int y2 = (int)p2.y;
		
		int w = x2 - x1;
		int h = y2 - y1;
		int dx1 = 0;
		int dy1 = 0;
		int dy2 = 0;
		
		if (w<0)
		{
			dx1 = -1;
		} else if (w>0)
		{ 
			dx1 = +1;
		}
		
		if (h<0)
		{
			dy1=-1;
		} else if (h>0)
		{
			dy1=+1;
		}
		
		int longest = Mathf.Abs(w);
		int shortest = Mathf.Abs(h);
		// When neither axis is strictly longer, y becomes the stepping axis and dy2 moves y alone
		// on non-diagonal steps.
		if (!(longest>shortest)) {
			longest = Mathf.Abs(h);
			shortest = Mathf.Abs(w);
			if (h<0)
			{
				dy2 = -1;
			} else if (h > 0) {
				dy2 = +1;
			}
		}
		
		
		int numerator;
		
		int x = x1;
		int y = y1;
		
		// Drawing stops at the first pixel outside the texture, so a line starting outside draws
		// nothing and one leaving it is cut at the edge.
		if (x >= tex.width || x < 0 || y >= tex.height || y < 0)
		{
			return;
		}
		tex.SetPixel(x, y, color);

		// Example from (0,0) to (4,2): numerator starts at 0 and alternates diagonal and straight
		// steps, giving (1,1), (2,1), (3,2), (4,2).
		if (longest > shortest)
		{
			int twoShortest = 2*shortest;
			int twoShortestShortest = 2*(shortest - longest);
			numerator = twoShortest - longest;
			
			while (x != x2)
			{
				if (numerator >= 0) {
					x += dx1;
					y += dy1;
					numerator += twoShortestShortest;
				} else {
					numerator += twoShortest;
					x += dx1;
				}
				
				if (x >= tex.width || x < 0 || y >= tex.height || y < 0)
				{
					return;
				}
				
				tex.SetPixel(x, y, color);
			}
		} else {
			// A zero-length line lands here and sets only the start pixel, since y already equals
			// y2.
			int twoShortest = 2*shortest;
			int twoShortestShortest = 2*(shortest-longest);
			numerator = twoShortest - longest;
			
			while (y != y2)
			{
				if (numerator >= 0) 
				{
					x += dx1;
					y += dy1;
					numerator += twoShortestShortest;
				} 
				else 
				{
					numerator += twoShortest;
					y += dy2;
				}

				if (x >= tex.width || x < 0 || y >= tex.height || y < 0)
				{
					return;
				}
				
				tex.SetPixel(x, y, color);
			}
		}
	}
}
