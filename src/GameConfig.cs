using UnityEngine;

public class GameConfig : MonoBehaviour
{
    /// <summary>
    /// Sent as query parameters in the login, save and rank requests.
    /// </summary>
    public const int GameID = 201;
    public const int PlatID = 1;

    public const string TaptapUrl = "https://www.taptap.com/app/APP_ID";
    public const string LoginUrl = "http://game.example:8080/login.php";
    public const string SaveUrl = "http://game.example:8080/app/game.php";
    public const string RankUrl = "http://game.example:8080/app/rank.php";
    public const string SponsorUrl = "http://game.example:8080/app/sponsor.php";
    /// <summary>
    /// Endpoints used through HttpService.
    /// </summary>
    public const string VersionUrl = "http://game.example:8080/app/version.txt";
}
