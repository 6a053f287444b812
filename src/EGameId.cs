/// <summary>
/// Game identifiers; NONE (0) is the only value and GameManager's default.
/// </summary>
public enum EGameId
{
    NONE = 0
}
