/*
 * Plain mutable geometry holders: a point, a segment that copies its two end points' coordinates
 * into its own fields, and a polygon kept as an ordered list of points.
 */
using System;
using System.Collections.Generic;

namespace Utilities
{
	public class PointD
	{
		public double X;
		public double Y;

		public PointD() { }

		public PointD(double x, double y)
		{
			X = x;
			Y = y;
		}
	}

	public class SegmentD
	{
		public double X1, Y1, X2, Y2;

		/// <summary>
		/// The doubles are copied, so moving p1 or p2 afterwards does not move the segment.
		/// </summary>
		public SegmentD(PointD p1, PointD p2)
		{
			X1 = p1.X;
			Y1 = p1.Y;
			X2 = p2.X;
			Y2 = p2.Y;
		}

		/// <summary>
		/// Euclidean length of the segment; for example (0,0) to (3,4) gives sqrt(9 + 16) = 5.
		/// </summary>
		public double Norme
		{
			get { return Math.Sqrt((X2 - X1) * (X2 - X1) + (Y2 - Y1) * (Y2 - Y1)); }
		}
	}

	public class PolygonD
	{
		public List<PointD> Points = new List<PointD>();
	}

	public class PolygonExtended
	{
		public PolygonD polygon = new PolygonD();
	}
}
