using UnityEngine;

/// <summary>
/// The rules Team checks each physics step while it attacks: the 12 second shot clock and the
/// half-court line.
/// </summary>
public class GameRule : MonoBehaviour
{
	public InPlayManager inPlay;
	public float offenseTimeLimit = 12f;

	Team offenseTeam = null;
	float offenseTime = 0f;
	float lastCheckTime = -1f;
	bool isTimeOver = false;

	/// <summary>
	/// Counts the attacking team's time; a new possession (another team, or a step without attack
	/// in between) starts the clock again.
	/// </summary>
	public void GameRule_OffenseSecond(Team team)
	{
		if(team != offenseTeam || Time.time - lastCheckTime > 0.1f)
		{
			offenseTeam = team;
			offenseTime = 0f;
			isTimeOver = false;
		}
		lastCheckTime = Time.time;

		offenseTime += Time.fixedDeltaTime;
		if(isTimeOver == false && offenseTime >= offenseTimeLimit)
		{
			isTimeOver = true;
			team.OffenseTimeOver();
		}
	}

	/// <summary>
	/// A ball owner farther from the enemy goal than the half-court line loses the ball to the
	/// other team's player nearest the ball.
	/// </summary>
	public void GameRule_HalfCourtViolation(Team team)
	{
		if(team.ballOwner == null)
			return;

		float halfCourt = Vector3.Distance(team.ourGoal.position, team.enemyGoal.position) * 0.5f;
		if(Vector3.Distance(team.ballOwner.transform.position, team.enemyGoal.position) <= halfCourt)
			return;

		team.LostBall();

		PlayerInfo nearest = null;
		float nearestDis = float.MaxValue;
		Vector3 ballPos = inPlay.ball.transform.position;
		for(int i=0; i<team.enemyTeam.player.Length; ++i)
		{
			float dis = Vector3.Distance(team.enemyTeam.player[i].transform.position, ballPos);
			if(dis < nearestDis)
			{
				nearestDis = dis;
				nearest = team.enemyTeam.player[i];
			}
		}
		team.enemyTeam.HaveBall(nearest);
	}
}
