/*
 * Holds a pose and its velocities as six public doubles; the two other classes declare no members.
 */
namespace Utilities
{
	public class Location
	{
		public double X, Y, Theta, Vx, Vy, Vtheta;

		public Location(double x, double y, double theta, double vx, double vy, double vtheta)
		{
			X = x;
			Y = y;
			Theta = theta;
			Vx = vx;
			Vy = vy;
			Vtheta = vtheta;
		}
	}

	public class LocationExtended { }

	public class SegmentExtended { }
}
