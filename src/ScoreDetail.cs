/// <summary>
/// Holds one round's scoring; PlayerUI adds up pointGain across rounds for the total.
/// </summary>
public class ScoreDetail
{
	public int bet;
	public int score;
	public int bag;
	public int pointGain;
}
