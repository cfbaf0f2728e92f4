/*
 * Builds a Delaunay triangulation and Voronoi diagram from a point list using Emgu CV's Subdiv2D,
 * and shrinks a Voronoi cell inward by a fixed distance. To shrink a cell, each edge is shifted
 * toward the cell's seed point and consecutive shifted edges are intersected to get new corners.
 * Corners that fold past the shifted outline are then clipped away, and near-duplicate vertices
 * are dropped. Helper methods turn a FacetExtended polygon into closed edges and test whether a
 * point reaches the facet center without crossing an edge.
 */
using Emgu.CV;
using Emgu.CV.Structure;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Utilities;

namespace VoronoiToolboxNS
{
	public static class VoronoiToolbox
	{
		/// <summary>
		/// Coordinates are narrowed from double to float because Subdiv2D takes PointF. Both result
		/// arrays are read inside the using block, before the subdivision is disposed.
		/// </summary>
		public static (Emgu.CV.Structure.Triangle2DF[], Emgu.CV.VoronoiFacet[]) CalculateVoronoiDiagram(List<PointD> ptList)
		{
			Emgu.CV.Structure.Triangle2DF[] delaunayTriangles;
			Emgu.CV.VoronoiFacet[] voronoiFacets;

			PointF[] points = new PointF[ptList.Count];

			int index = 0;
			foreach (var pt in ptList)
			{
				points[index] = new PointF((float)pt.X, (float)pt.Y);
				index++;
			}

			using (Subdiv2D subdivision = new Subdiv2D(points, false))
			{
				delaunayTriangles = subdivision.GetDelaunayTriangles();
				voronoiFacets = subdivision.GetVoronoiFacets();
			}

			return (delaunayTriangles, voronoiFacets);
		}

		/// <summary>
		/// Returns a new facet with the same seed point, whose outline is the original moved inward
		/// by reduction units. The facet needs at least two vertices, because vertices 0 and 1 are
		/// indexed directly below.
		/// </summary>
		public static Emgu.CV.VoronoiFacet GenerateBufferedFacet(Emgu.CV.VoronoiFacet facet, double reduction)
		{
			Emgu.CV.VoronoiFacet f = new Emgu.CV.VoronoiFacet(facet.Point, null);

			//build facet edges & close it
			List<PointD> ptList = new List<PointD>();

			for (int i = 0; i < facet.Vertices.Length; i++)
			{
				PointF pt = facet.Vertices[i];
				ptList.Add(new PointD(pt.X, pt.Y));
			}
			// Appending the first two vertices again lets ptList[i + 1] and ptList[i + 2] wrap
			// around. For n vertices, the loop pairs every edge with the next one, including the
			// last edge with the first.
			ptList.Add(new PointD(facet.Vertices[0].X, facet.Vertices[0].Y));
			ptList.Add(new PointD(facet.Vertices[1].X, facet.Vertices[1].Y));

			//calcul les segments du polygone d'origine
			var segments = new List<SegmentD>();
			for (int i = 0; i < facet.Vertices.Length; i++)
			{
				var segment = new SegmentD(ptList[i], ptList[i + 1]);
				segments.Add(segment);
			}

			//calcul les segments du nouveau polygone avec ses segments translatés
			List<PointD> pointsFinaux = new List<PointD>();
			for (int i = 0; i < facet.Vertices.Length; i++)
			{
				var s1 = new SegmentD(ptList[i], ptList[i + 1]);
				var s2 = new SegmentD(ptList[i + 1], ptList[i + 2]);

				// Projecting the seed onto each edge gives the perpendicular from the seed to that
				// edge, which is the direction the edge is shifted along.
				var (proj1Pt, isValid1) = Utilities.Toolbox.ProjectionPointOnSegment(new PointD(facet.Point.X, facet.Point.Y), s1);
				var (proj2Pt, isValid2) = Utilities.Toolbox.ProjectionPointOnSegment(new PointD(facet.Point.X, facet.Point.Y), s2);

				SegmentD vect1 = new SegmentD(new PointD(facet.Point.X, facet.Point.Y), proj1Pt);
				SegmentD vect2 = new SegmentD(new PointD(facet.Point.X, facet.Point.Y), proj2Pt);

				double vectNorme1 = vect1.Norme;
				double vectNorme2 = vect2.Norme;

				double e = 0.00001;

				// An edge closer to the seed than reduction gets its norm clamped just above
				// reduction. It then moves by its distance divided by (1 + e), landing just short
				// of the seed instead of passing it.
				if (vectNorme1 < reduction) vectNorme1 = reduction * (1 + e);
				if (vectNorme2 < reduction) vectNorme2 = reduction * (1 + e);

				// Example: with the seed at the origin, an edge on x = 5 and reduction 1, the
				// projection is (5,0) and the norm is 5. The translation is (1,0), and subtracting
				// it at the next step moves the edge to x = 4.
				double translationX1 = (vect1.X2 - vect1.X1) * reduction / vectNorme1;
				double translationY1 = (vect1.Y2 - vect1.Y1) * reduction / vectNorme1;
				double translationX2 = (vect2.X2 - vect2.X1) * reduction / vectNorme2;
				double translationY2 = (vect2.Y2 - vect2.Y1) * reduction / vectNorme2;

				var s1Translated = new SegmentD(new PointD(s1.X1 - translationX1, s1.Y1 - translationY1), new PointD(s1.X2 - translationX1, s1.Y2 - translationY1));
				var s2Translated = new SegmentD(new PointD(s2.X1 - translationX2, s2.Y1 - translationY2), new PointD(s2.X2 - translationX2, s2.Y2 - translationY2));

				PointD pTranslate = new PointD();

				// The crossing point of two consecutive shifted edges becomes the shrunken corner
				// between them.
				Utilities.Toolbox.Intersect(s1Translated, s2Translated, ref pTranslate); //calcul point d'intersection des segments translatés

				if (pTranslate != null) pointsFinaux.Add(pTranslate);
			}

			// Closed ring of the shifted corners; the clipping below tests against these edges,
			// not the original ones.
			List<SegmentD> segmentsFinaux = new List<SegmentD>();
			for (int i = 0; i < pointsFinaux.Count - 1; i++)
			{
				segmentsFinaux.Add(new SegmentD(pointsFinaux[i], pointsFinaux[i + 1]));
			}
			segmentsFinaux.Add(new SegmentD(pointsFinaux[pointsFinaux.Count - 1], pointsFinaux[0]));

			//for each new point, check if belonging to convex part of original polygon
			List<SommetExtended> sommetsValides = new List<SommetExtended>();
			// A corner is marked outside when the segment from the seed to it crosses some shifted
			// edge more than 0.01 away from the corner itself. Crossings at the corner's own two
			// edges fall within that tolerance and are ignored.
			foreach (var pTranslate in pointsFinaux)
			{
				bool isInOriginal = true;

				foreach (var segmentOrigin in segmentsFinaux)
				{
					PointD pIntersect = new PointD();

					bool hasIntersect = Utilities.Toolbox.Intersect(new SegmentD(new PointD(f.Point.X, f.Point.Y), pTranslate), segmentOrigin, ref pIntersect);

					double tol = 0.01;

					if (hasIntersect && Utilities.Toolbox.Distance(pTranslate, pIntersect) > tol)
					{
						isInOriginal = false;
					}
				}

				sommetsValides.Add(new SommetExtended(pTranslate, isInOriginal));
			}

			// Repeating the first vertex closes the ring, so the last-to-first pair is also
			// examined.
			sommetsValides.Add(sommetsValides[0]);

			var finalPoints = new List<PointD>();
			// Inside-to-inside keeps the first corner. Inside-to-outside keeps the first corner
			// plus any edge crossings. Outside-to-inside adds only the crossings, since the inside
			// corner is added on its own turn. Outside-to-outside adds nothing. Crossings within
			// 0.01 of either endpoint are skipped so corners are not duplicated.
			for (int i = 0; i < sommetsValides.Count - 1; i++)
			{
				if (sommetsValides[i].belongtoConvexPolygon && sommetsValides[i + 1].belongtoConvexPolygon)
				{
					finalPoints.Add(sommetsValides[i].sommet);
				}
				else if (sommetsValides[i].belongtoConvexPolygon && sommetsValides[i + 1].belongtoConvexPolygon == false)
				{
					finalPoints.Add(sommetsValides[i].sommet);

					foreach (var segmentOrigin in segmentsFinaux)
					{
						PointD pIntersect = new PointD();

						bool hasIntersect = Utilities.Toolbox.Intersect(new SegmentD(sommetsValides[i].sommet, sommetsValides[i + 1].sommet), segmentOrigin, ref pIntersect);

						double tol = 0.01;

						if (hasIntersect && Utilities.Toolbox.Distance(sommetsValides[i].sommet, pIntersect) > tol && Utilities.Toolbox.Distance(sommetsValides[i + 1].sommet, pIntersect) > tol)
						{
							finalPoints.Add(pIntersect);
						}
					}
				}
				else if (sommetsValides[i].belongtoConvexPolygon == false && sommetsValides[i + 1].belongtoConvexPolygon == true)
				{
					foreach (var segmentOrigin in segmentsFinaux)
					{
						PointD pIntersect = new PointD();

						bool hasIntersect = Utilities.Toolbox.Intersect(new SegmentD(sommetsValides[i].sommet, sommetsValides[i + 1].sommet), segmentOrigin, ref pIntersect);

						double tol = 0.01;

						if (hasIntersect && Utilities.Toolbox.Distance(sommetsValides[i].sommet, pIntersect) > tol && Utilities.Toolbox.Distance(sommetsValides[i + 1].sommet, pIntersect) > tol)
						{
							finalPoints.Add(pIntersect);
						}
					}
				}
			}

			//remove points which are too close
			List<PointD> redpoints = new List<PointD>();
			// Greedy filter: the first point is kept, and each later point is dropped if it lies
			// within 0.02 of any point already kept.
			double tolerance = 0.02;

			for (int i = 0; i < finalPoints.Count; i++)
			{
				bool isClose = false;
				for (int j = 0; j < redpoints.Count; j++)
				{
					if (Utilities.Toolbox.Distance(finalPoints[i], redpoints[j]) < tolerance)
					{
						isClose = true;
						break;
					}
				}
				if (!isClose) redpoints.Add(finalPoints[i]);
			}

			f.Vertices = new PointF[redpoints.Count];

			for (int j = 0; j < redpoints.Count; j++)
				f.Vertices[j] = new PointF((float)redpoints[j].X, (float)redpoints[j].Y);

			return f;
		}

		/// <summary>
		/// Closes the polygon by linking the last point back to the first. Zero or one point gives
		/// no edges, and two points give the same edge in both directions.
		/// </summary>
		public static List<SegmentD> GetFacetExtendedSegments(FacetExtended facet)
		{
			List<SegmentD> segments = new List<SegmentD>();
			for (int i = 0; i < facet.Polygon.polygon.Points.Count - 1; i++)
			{
				SegmentD s = new SegmentD(facet.Polygon.polygon.Points[i], facet.Polygon.polygon.Points[i + 1]);
				segments.Add(s);
			}
			if (facet.Polygon.polygon.Points.Count >= 2)
				segments.Add(new SegmentD(facet.Polygon.polygon.Points[facet.Polygon.polygon.Points.Count - 1], facet.Polygon.polygon.Points[0]));
			return segments;
		}

		/// <summary>
		/// True when the segment from point to the facet center crosses none of the facet's edges.
		/// An empty polygon therefore yields true.
		/// </summary>
		public static bool IsPointInFacet(PointD point, FacetExtended facet)
		{
			bool isValid = true;

			List<SegmentD> segmentList = GetFacetExtendedSegments(facet);

			foreach (var segment in segmentList)
			{
				PointD p = new PointD();
				if (Utilities.Toolbox.Intersect(segment, new SegmentD(point, facet.FacetCenter), ref p))
				{
					isValid = false;
					break;
				}
			}

			return isValid;
		}
	}

	/// <summary>
	/// Pairs a shifted corner with the result of the inside test used when clipping the shrunken
	/// facet.
	/// </summary>
	public class SommetExtended
	{
		public PointD sommet;
		public bool belongtoConvexPolygon;

		public SommetExtended(PointD s, bool valid)
		{
			sommet = s;
			belongtoConvexPolygon = valid;
		}
	}

	public class FacetExtended
	{
		public PolygonExtended Polygon;
		public PointD FacetCenter;

		public FacetExtended(PolygonExtended p, PointD center)
		{
			Polygon = p;
			FacetCenter = center;
		}
	}

	public class VoronoiEventArgs : EventArgs
	{
		/// <summary>
		/// ConcurrentBag allows facets to be added from several threads at once.
		/// </summary>
		public ConcurrentBag<FacetExtended> Facets { get; set; }
		public VoronoiEventArgs() { }
	}
}
