using System;

namespace Utilities
{
	public static class Toolbox
	{
		public static double Distance(PointD p1, PointD p2)
		{
			return new SegmentD(p1, p2).Norme;
		}

		/// <summary>
		/// Returns the foot of the perpendicular from p on the line through s, not clamped to s,
		/// and whether that foot lies on s, ends included.
		/// </summary>
		public static (PointD, bool) ProjectionPointOnSegment(PointD p, SegmentD s)
		{
			double dx = s.X2 - s.X1;
			double dy = s.Y2 - s.Y1;
			double t = ((p.X - s.X1) * dx + (p.Y - s.Y1) * dy) / (dx * dx + dy * dy);
			return (new PointD(s.X1 + t * dx, s.Y1 + t * dy), t >= 0 && t <= 1);
		}

		/// <summary>
		/// True when the segments cross or touch, ends included, with p set to the crossing point.
		/// Otherwise false with p set to null; parallel and collinear segments give false.
		/// </summary>
		public static bool Intersect(SegmentD a, SegmentD b, ref PointD p)
		{
			p = null;
			double ax = a.X2 - a.X1, ay = a.Y2 - a.Y1;
			double bx = b.X2 - b.X1, by = b.Y2 - b.Y1;
			double det = ax * by - ay * bx;
			if (det == 0)
				return false;

			double cx = b.X1 - a.X1, cy = b.Y1 - a.Y1;
			double t = (cx * by - cy * bx) / det;
			double u = (cx * ay - cy * ax) / det;
			if (t < 0 || t > 1 || u < 0 || u > 1)
				return false;

			p = new PointD(a.X1 + t * ax, a.Y1 + t * ay);
			return true;
		}
	}
}
