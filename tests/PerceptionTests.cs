/*
 * Checks that a new Perception starts with empty lists and all-zero locations, and that its ball
 * history keeps only the newest thirty entries.
 */
using System;
using System.Linq;
using PerceptionManagement;
using Utilities;
using Xunit;

public class PerceptionTests
{
	[Fact]
	public void NewPerceptionStartsEmptyAndBallHistoryKeepsTheLatestThirty()
	{
		var perception = new Perception();

		Assert.Empty(perception.ExternalElementsList);
		Assert.Empty(perception.BallList);
		Assert.Empty(perception.ObstacleList);
		Assert.Empty(perception.ArucoList);
		Assert.Empty(perception.SegmentList);
		foreach (var l in new[] { perception.robotKalmanLocation, perception.robotGNSSLocation })
			Assert.Equal(new double[6], new[] { l.X, l.Y, l.Theta, l.Vx, l.Vy, l.Vtheta });

		// Forty enqueues into a history capped at thirty drop the ten oldest entries, so the first
		// one left holds X = 10.
		for (int i = 0; i < 40; i++)
			perception.BallHistory.Enqueue((DateTime.MinValue.AddSeconds(i), new Location(i, 0, 0, 0, 0, 0)));

		Assert.Equal(30, perception.BallHistory.Count);
		Assert.Equal(10, perception.BallHistory.First().Item2.X);
	}
}
