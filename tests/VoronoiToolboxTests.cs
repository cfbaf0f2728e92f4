/*
 * Tests for the Voronoi helpers and the Toolbox geometry on small shapes whose answers can be
 * checked by hand: mostly a 4-by-4 square and its centre (2,2).
 */
using System.Drawing;
using System.Linq;
using Emgu.CV;
using Utilities;
using VoronoiToolboxNS;
using Xunit;

public class VoronoiToolboxTests
{
	/// <summary>
	/// Corners in order around the edge, used both as a facet outline and as polygon points.
	/// </summary>
	private static readonly PointF[] Square = { new PointF(0, 0), new PointF(4, 0), new PointF(4, 4), new PointF(0, 4) };

	private static FacetExtended Facet(params PointD[] points)
	{
		var polygon = new PolygonExtended();
		polygon.polygon.Points.AddRange(points);
		// The reference point is always the square's centre (2,2), whatever outline is passed.
		return new FacetExtended(polygon, new PointD(2, 2));
	}

	private static string[] Sorted(PointF[] points)
	{
		// Rounds to three decimals and sorts, so comparisons ignore float noise and the order in
		// which vertices come back.
		return points.Select(p => $"{p.X:0.###},{p.Y:0.###}").OrderBy(s => s).ToArray();
	}

	[Fact]
	public void CalculateVoronoiDiagramGivesTrianglesAroundTheCentreAndOneFacetPerPoint()
	{
		// With four corners plus the centre, the expected triangulation is four triangles that
		// each use (2,2). The centre's Voronoi cell is then the diamond bounded by the bisectors
		// toward the corners, with vertices (0,2), (2,0), (4,2) and (2,4).
		var points = new[] { new PointD(0, 0), new PointD(4, 0), new PointD(0, 4), new PointD(4, 4), new PointD(2, 2) }.ToList();

		var (triangles, facets) = VoronoiToolbox.CalculateVoronoiDiagram(points);

		Assert.Equal(4, triangles.Length);
		var centre = new PointF(2, 2);
		Assert.All(triangles, t => Assert.Contains(centre, new[] { t.V0, t.V1, t.V2 }));
		Assert.Equal(5, facets.Length);
		var middle = facets.Single(f => f.Point == centre);
		Assert.Equal(new[] { "0,2", "2,0", "2,4", "4,2" }, Sorted(middle.Vertices));
	}

	[Fact]
	public void GenerateBufferedFacetMovesEachEdgeInwardButNotPastTheSite()
	{
		var facet = new VoronoiFacet(new PointF(2, 2), Square);

		// Moving each side of the 4-by-4 square in by 1 gives the square from (1,1) to (3,3).
		Assert.Equal(new[] { "1,1", "1,3", "3,1", "3,3" }, Sorted(VoronoiToolbox.GenerateBufferedFacet(facet, 1).Vertices));
		// A reduction of 3 exceeds the half-width of 2, so every remaining vertex is expected to
		// sit on the site within 0.001.
		var collapsed = VoronoiToolbox.GenerateBufferedFacet(facet, 3).Vertices;
		Assert.NotEmpty(collapsed);
		Assert.All(collapsed, v => Assert.True(Toolbox.Distance(new PointD(v.X, v.Y), new PointD(2, 2)) < 0.001));
	}

	[Fact]
	public void GetFacetExtendedSegmentsClosesThePolygon()
	{
		var segments = VoronoiToolbox.GetFacetExtendedSegments(Facet(new PointD(0, 0), new PointD(4, 0), new PointD(4, 4)));

		Assert.Equal(3, segments.Count);
		// The last segment runs from the last point back to the first, closing the triangle.
		Assert.Equal((4.0, 4.0, 0.0, 0.0), (segments[2].X1, segments[2].Y1, segments[2].X2, segments[2].Y2));
		// A single point yields no segments.
		Assert.Empty(VoronoiToolbox.GetFacetExtendedSegments(Facet(new PointD(1, 1))));
	}

	[Fact]
	public void IsPointInFacetTellsInsideFromOutside()
	{
		var facet = Facet(Square.Select(p => new PointD(p.X, p.Y)).ToArray());

		Assert.True(VoronoiToolbox.IsPointInFacet(new PointD(3, 1), facet));
		Assert.False(VoronoiToolbox.IsPointInFacet(new PointD(5, 2), facet));
		// With an empty outline, even a far point is expected to count as inside.
		Assert.True(VoronoiToolbox.IsPointInFacet(new PointD(50, 50), Facet()));
	}

	[Fact]
	public void ToolboxIntersectsAndProjects()
	{
		PointD p = new PointD();
		// The diagonals of the square cross at its centre.
		Assert.True(Toolbox.Intersect(new SegmentD(new PointD(0, 0), new PointD(4, 4)), new SegmentD(new PointD(0, 4), new PointD(4, 0)), ref p));
		Assert.Equal((2.0, 2.0), (p.X, p.Y));

		p = new PointD();
		// (0,0)-(1,1) stops short of the line x + y = 4, so t falls outside 0..1 and p is reset to
		// null.
		Assert.False(Toolbox.Intersect(new SegmentD(new PointD(0, 0), new PointD(1, 1)), new SegmentD(new PointD(0, 4), new PointD(4, 0)), ref p));
		Assert.Null(p);

		p = new PointD();
		// Parallel segments make det zero, so the method returns false with p null.
		Assert.False(Toolbox.Intersect(new SegmentD(new PointD(0, 0), new PointD(4, 0)), new SegmentD(new PointD(0, 1), new PointD(4, 1)), ref p));
		Assert.Null(p);

		// (6,3) projects onto the x-axis at (6,0): t = (6·4 + 3·0) / 16 = 1.5, which lies past the
		// segment's end, so the flag is false.
		var (foot, onSegment) = Toolbox.ProjectionPointOnSegment(new PointD(6, 3), new SegmentD(new PointD(0, 0), new PointD(4, 0)));
		Assert.Equal((6.0, 0.0), (foot.X, foot.Y));
		Assert.False(onSegment);
	}
}
