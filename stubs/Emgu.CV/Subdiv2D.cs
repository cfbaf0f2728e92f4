// Stand-in for Emgu.CV, which no registry here serves: only the members that VoronoiToolbox
// calls. The Delaunay triangles and Voronoi cells are computed by NetTopologySuite.
using System;
using System.Drawing;
using System.Linq;
using Emgu.CV.Structure;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate;

namespace Emgu.CV.Structure
{
	public struct Triangle2DF
	{
		public PointF V0, V1, V2;
	}
}

namespace Emgu.CV
{
	public class VoronoiFacet
	{
		public PointF Point { get; set; }
		public PointF[] Vertices { get; set; }

		public VoronoiFacet(PointF point, PointF[] vertices)
		{
			Point = point;
			Vertices = vertices;
		}
	}

	public class Subdiv2D : IDisposable
	{
		private readonly Coordinate[] sites;

		public Subdiv2D(PointF[] points, bool silent)
		{
			sites = points.Select(p => new Coordinate(p.X, p.Y)).ToArray();
		}

		public Triangle2DF[] GetDelaunayTriangles()
		{
			var builder = new DelaunayTriangulationBuilder();
			builder.SetSites(sites);
			return builder.GetTriangles(GeometryFactory.Default).Geometries
				.Select(t => new Triangle2DF { V0 = ToPointF(t.Coordinates[0]), V1 = ToPointF(t.Coordinates[1]), V2 = ToPointF(t.Coordinates[2]) })
				.ToArray();
		}

		/// <summary>
		/// One facet per distinct point; the cells of hull points are closed by the builder's
		/// default clip envelope.
		/// </summary>
		public VoronoiFacet[] GetVoronoiFacets()
		{
			var builder = new VoronoiDiagramBuilder();
			builder.SetSites(sites);
			return builder.GetDiagram(GeometryFactory.Default).Geometries
				.Select(c => new VoronoiFacet(ToPointF((Coordinate)c.UserData), c.Coordinates.SkipLast(1).Select(ToPointF).ToArray()))
				.ToArray();
		}

		public void Dispose() { }

		private static PointF ToPointF(Coordinate c)
		{
			return new PointF((float)c.X, (float)c.Y);
		}
	}
}
