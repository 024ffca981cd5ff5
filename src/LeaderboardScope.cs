/// <summary>
/// Leaderboard range: global all time, week or day, or friends all time.
/// </summary>
public enum LeaderboardScope {
	GlobalAllTime = 0,
	GlobalWeek,
	GlobalDay,
	FriendsAllTime
}
