/*
 * Reads a reduction and a list of X,Y points from the command line and prints their Delaunay
 * triangles and Voronoi facets. Each facet is passed to GenerateBufferedFacet with that reduction,
 * and the result is wrapped in a FacetExtended. That FacetExtended is then checked against the
 * input points, split into segments and gathered into a VoronoiEventArgs. A fresh Perception's
 * lists and locations are printed last.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Globalization;
using System.Linq;
using PerceptionManagement;
using Utilities;
using VoronoiToolboxNS;

public static class Program
{
	public static void Main(string[] args)
	{
		if (args.Length == 0)
		{
			Console.WriteLine("usage: dotnet run --project example -- REDUCTION X,Y X,Y ...");
			return;
		}
		// Set before any parsing, so double.Parse and the printed numbers use '.' as the decimal
		// mark whatever the machine's locale; a comma-decimal culture would also clash with the
		// ',' between X and Y.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

		double reduction = double.Parse(args[0]);
		// Only the first two parts of each split argument are read, so "3,4,9" gives (3,4), while
		// "3" alone throws IndexOutOfRangeException.
		var points = args.Skip(1).Select(a => a.Split(',')).Select(c => new PointD(double.Parse(c[0]), double.Parse(c[1]))).ToList();

		var (triangles, facets) = VoronoiToolbox.CalculateVoronoiDiagram(points);
		Console.WriteLine($"{triangles.Length} Delaunay triangles");
		foreach (var t in triangles)
			Console.WriteLine($"  {Text(t.V0)} {Text(t.V1)} {Text(t.V2)}");

		Console.WriteLine($"{facets.Length} Voronoi facets");
		var eventArgs = new VoronoiEventArgs { Facets = new ConcurrentBag<FacetExtended>() };
		foreach (var facet in facets)
		{
			Console.WriteLine($"  site {Text(facet.Point)}: {string.Join(" ", facet.Vertices.Select(Text))}");
			var buffered = VoronoiToolbox.GenerateBufferedFacet(facet, reduction);
			Console.WriteLine($"    shrunken by {reduction}: {string.Join(" ", buffered.Vertices.Select(Text))}");

			var polygon = new PolygonExtended();
			// The float vertices of the buffered facet become double points, and the facet's site
			// becomes the FacetExtended's second argument.
			polygon.polygon.Points.AddRange(buffered.Vertices.Select(v => new PointD(v.X, v.Y)));
			var extended = new FacetExtended(polygon, new PointD(facet.Point.X, facet.Point.Y));
			// Where is lazy, so the inside test runs only when string.Join enumerates the query on
			// the next line.
			var inside = points.Where(p => VoronoiToolbox.IsPointInFacet(p, extended)).Select(p => $"({p.X},{p.Y})");
			Console.WriteLine($"    {VoronoiToolbox.GetFacetExtendedSegments(extended).Count} segments; input points inside: {string.Join(" ", inside)}");
			eventArgs.Facets.Add(extended);
		}
		Console.WriteLine($"VoronoiEventArgs carries {eventArgs.Facets.Count} facets");

		var perception = new Perception();
		Console.WriteLine($"Perception: {perception.ExternalElementsList.Count} external elements, {perception.BallList.Count} balls, {perception.ObstacleList.Count} obstacles, {perception.ArucoList.Count} markers, {perception.SegmentList.Count} segments");
		// Size is the queue's cap, so Count never exceeds it.
		Console.WriteLine($"  ball history: {perception.BallHistory.Count} of at most {perception.BallHistory.Size}");
		Console.WriteLine($"  Kalman location: {Text(perception.robotKalmanLocation)}");
		Console.WriteLine($"  GNSS location: {Text(perception.robotGNSSLocation)}");
	}

	private static string Text(PointF p)
	{
		return $"({p.X},{p.Y})";
	}

	private static string Text(Location l)
	{
		return $"x {l.X}, y {l.Y}, theta {l.Theta}, vx {l.Vx}, vy {l.Vy}, vtheta {l.Vtheta}";
	}
}
