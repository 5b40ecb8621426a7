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

	Team possessionTeam = null;
	int lastPossessionStep = -1;
	bool isFrontCourt = false;
	Team violationTeam = null;

	void FixedUpdate()
	{
		++fixedStep;

		// The turnover of a half-court violation is carried out at the next physics step, so that
		// Team's step never loses its ball owner halfway.
		if(violationTeam != null)
		{
			Team team = violationTeam;
			violationTeam = null;
			if(team.ballOwner != null)
				TurnOver(team);
		}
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
	/// The back-court rule: a team whose ball owner has crossed the half-court line towards the
	/// enemy goal in this possession, and is then behind that line again, loses the ball. A new
	/// possession (another team, or a physics step without attack in between) starts over. The
	/// owner's distance is taken along the court, from the enemy goal towards our goal, so its
	/// height and its side do not count.
	/// </summary>
	public void GameRule_HalfCourtViolation(Team team)
	{
		if(team.ballOwner == null)
			return;

		if(team != possessionTeam || lastPossessionStep < fixedStep - 1)
		{
			possessionTeam = team;
			isFrontCourt = false;
		}
		lastPossessionStep = fixedStep;

		Vector3 court = team.ourGoal.position - team.enemyGoal.position;
		float ownerDis = Vector3.Dot(team.ballOwner.transform.position - team.enemyGoal.position, court.normalized);
		if(ownerDis < court.magnitude * 0.5f)
			isFrontCourt = true;
		else if(isFrontCourt && ownerDis > court.magnitude * 0.5f)
			violationTeam = team;
	}

	/// <summary>
	/// The team loses the ball to the other team's player nearest the ball.
	/// </summary>
	void TurnOver(Team team)
	{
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
