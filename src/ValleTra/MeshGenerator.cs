/*
 * Builds a mesh covering a patch of a sphere: a grid of vertices at 3-degree steps, with the
 * horizontal span taken from xAngle and the row count from yAngle, UVs running 0 to 1 across it,
 * and two triangles per cell.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace ValleTra
{	
	class MeshGenerator
	{	
		const float mStepAngle = Mathf.Deg2Rad * 3;
	
		public static Mesh generate(float xAngle, float yAngle, float radius = 1.0f)
		{
			Mesh m = new Mesh();
			
			List<Vector3> vertices = new List<Vector3>();
			List<Vector2> uvs = new List<Vector2>();
			List<int> triangles = new List<int>();
			// Degree spans become step counts that are at least 2 and even; Convert.ToInt32 rounds
			// to nearest, half to even, so xAngle 90 gives 30 columns and yAngle 45 gives 15,
			// raised to 16.
			int iLat = Convert.ToInt32(xAngle/3);
			if(iLat < 2)
			{
				iLat = 2;
			}
			if(iLat%2 != 0)
			{
				iLat+=1;
			}
			
			int iLon = Convert.ToInt32(yAngle/3);
			if(iLon < 2)
			{
				iLon = 2;
			}
			if((iLon)%2!=0)
			{
				iLon+=1;
			}
			float xLength = mStepAngle*iLat;
			float xAngleHalf = -xLength/2;
			
			for(int iter1 = 0; iter1 <= iLon; iter1++)	//j  垂直方向
			{
				// Rows sit at polar angles symmetric about 90 degrees: with iLon 16, (60-16)/2 is
				// 22, so rows run from 66 to 114 degrees.
				float angle2 = mStepAngle * ((60-iLon)/2+iter1);   //垂直角度
				for(int iter2 = 0; iter2 <= iLat; iter2++)		//i	水平方向
				{
					float angleX = xAngleHalf + iter2*xLength/iLat;
					float z0 = radius * Mathf.Sin(angle2) * Mathf.Sin(angleX);
					float x0 = radius * Mathf.Cos(angle2);
					float y0 = radius * Mathf.Sin(angle2) * Mathf.Cos(angleX);
					vertices.Add(new Vector3(z0, x0, y0));
					
					float u = (angleX/xLength + 0.5f)*1;
					float v = (1.0f*iter1/iLon)*1;
					uvs.Add(new Vector2(u, v));
					
				}
			}
			
			for (int j = 0; j < iLon; j++)
			{
				for (int i = 0; i < iLat; i++)
				{
					// Vertices are stored row by row with iLat+1 per row, so these are the four
					// corners of cell (i, j).
					int ii = (iLat + 1) * j + i;
					int ii2 = (iLat + 1) * j + i + 1;
					int jj = (iLat + 1) * (j + 1) + i;
					int jj2 = (iLat + 1) * (j + 1) + i + 1;
					triangles.Add(ii);
					triangles.Add(ii2);
					triangles.Add(jj);
					
					triangles.Add(jj);
					triangles.Add(ii2);
					triangles.Add(jj2);
				}
			}
			
			m.vertices = vertices.ToArray();
			m.triangles = triangles.ToArray();
			m.uv = uvs.ToArray();
			return m;
			
		}
		
	}
}
