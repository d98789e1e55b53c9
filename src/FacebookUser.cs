/// <summary>
/// Plain record of one user's id, name, score and position.
/// </summary>
public class FacebookUser
{
    public string userID;
    public string userName;
    public int score;
    public int position;
}
