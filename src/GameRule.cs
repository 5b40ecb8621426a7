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
	int fixedStep = 0;
	int lastCheckStep = -1;
	bool isTimeOver = false;

	void FixedUpdate()
	{
		++fixedStep;
	}

	/// <summary>
	/// Counts the attacking team's time; a new possession (another team, or a physics step without
	/// attack in between) starts the clock again.
	/// </summary>
	public void GameRule_OffenseSecond(Team team)
	{
		if(team != offenseTeam || lastCheckStep < fixedStep - 1)
		{
			offenseTeam = team;
			offenseTime = 0f;
			isTimeOver = false;
		}
		lastCheckStep = fixedStep;

		offenseTime += Time.fixedDeltaTime;
		if(isTimeOver == false && offenseTime >= offenseTimeLimit)
		{
			isTimeOver = true;
			team.OffenseTimeOver();
		}
	}

	/// <summary>
	/// A ball owner farther from the enemy goal than the half-court line loses the ball to the
	/// other team's player nearest the ball. The owner's distance is taken along the court, from
	/// the enemy goal towards our goal, so its height and its side do not count.
	/// </summary>
	public void GameRule_HalfCourtViolation(Team team)
	{
		if(team.ballOwner == null)
			return;

		Vector3 court = team.ourGoal.position - team.enemyGoal.position;
		float ownerDis = Vector3.Dot(team.ballOwner.transform.position - team.enemyGoal.position, court.normalized);
		if(ownerDis <= court.magnitude * 0.5f)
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
