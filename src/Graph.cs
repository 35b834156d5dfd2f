/*
 * Plots polylines into a fixed-size texture using fixed axis maxima, with ShapesRenderer doing the
 * pixel work. Callers Clear, draw one or more series, then read Texture.
 */
using UnityEngine;
using System.Collections.Generic;

public class Graph
{
	private Texture2D m_tex;
	
	private float m_maxX;
	private float m_maxY;
	
	public Texture Texture
	{
		get
		{
			return m_tex;
		}
	}
	
	public Graph(int width, int height, float maxX, float maxY)
	{
		m_tex = new Texture2D(width, height);
		m_tex.wrapMode = TextureWrapMode.Clamp;
		m_tex.filterMode = FilterMode.Bilinear;
		
		m_maxX = maxX;
		m_maxY = maxY;
	}
	
	public void DrawGraph(List<Vector2> graphData, Color color)
	{
		float maxX = m_maxX;
		float maxY = m_maxY;
		
		for (int i = 1; i < graphData.Count; i++) 
		{
			// Data x in 0..maxX maps to pixel x*width/maxX - 1: with width 384 and maxX 16, x = 8
			// gives 191. A segment whose start maps outside the texture draws nothing in DrawLine.
			int x1 = (int)(graphData[i-1].x * (float)(m_tex.width) / maxX - 1);
			int y1 = (int)(graphData[i-1].y * (float)(m_tex.height) / maxY - 1  );

			int x2 = (int)(graphData[i].x * (float)m_tex.width / maxX - 1);
			int y2 = (int)(graphData[i].y * (float)m_tex.height / maxY - 1);

			ShapesRenderer.DrawLine(m_tex, 
			                        new Vector2(x1, y1), 
			                        new Vector2(x2, y2), 
			                        color);
		}
		
		// Vertical black lines every width/maxX pixels, 24 for 384 and 16, drawn after the series
		// so they lie on top. The last one, at x = 384, is outside the texture and draws nothing.
		int lineSpacing = (int)((float)m_tex.width / maxX);
		for (int i = 0; i < (int)maxX+1; i++)
		{
			ShapesRenderer.DrawLine(m_tex,
			                        new Vector2(i*lineSpacing, 0),
			                        new Vector2(i*lineSpacing, m_tex.height),
			                        Color.black);
		}
		
		m_tex.Apply();
	}
	
	public void Clear()
	{
		Color[] colorRal = new Color[m_tex.width*m_tex.height];
		for (int i = 0; i < m_tex.width*m_tex.height; i++)
		{
			colorRal[i] = Color.white;
		}
		// No Apply here; the white fill reaches the GPU at the next DrawGraph's Apply.
		m_tex.SetPixels(colorRal);
	}
	
	private float FindMax(List<Vector2> graphData)
	{
		float max = 0;
		foreach (Vector2 coord in graphData)
		{
			if (coord.y > max)
				max = coord.y;
		}
		
		return max;
	}
}
