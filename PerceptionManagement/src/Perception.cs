/*
 * Holds what is currently perceived: two robot location estimates, lists of detected elements and
 * segments, and a bounded history of timestamped ball locations. The constructor creates every
 * collection empty, so callers can add to them at once.
 */
using System;
using System.Collections.Generic;
using Utilities;
namespace PerceptionManagement
{
    public class Perception
    {
		public Location robotKalmanLocation;
		public Location robotGNSSLocation;
		public List<LocationExtended> ExternalElementsList;
        public List<LocationExtended> BallList;
        public FixedSizedQueue<(DateTime, Location)> BallHistory;
        public List<LocationExtended> ObstacleList;
        public List<LocationExtended> ArucoList;
        public List<SegmentExtended> SegmentList;
		/// <summary>
		/// Field initializers run before the constructor body, so BallHistory is created with this
		/// size, 30; changing it later does not resize the queue.
		/// </summary>
		public int ballHistorySize = 30;

        /// <summary>
        /// Manage the Perception
        /// </summary>
        public Perception()
        {
			ExternalElementsList = new List<LocationExtended>();
			BallList = new List<LocationExtended>();
			BallHistory = new FixedSizedQueue<(DateTime, Location)>(ballHistorySize);
			ObstacleList = new List<LocationExtended>();
            ArucoList = new List<LocationExtended>();
			SegmentList = new List<SegmentExtended>();

			// Both robot locations start with all six components zero until an estimate is
			// assigned.
			robotKalmanLocation = new Location(0, 0, 0, 0, 0, 0);
			robotGNSSLocation = new Location(0, 0, 0, 0, 0, 0);
		}
    }
}
