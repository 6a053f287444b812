/// <summary>
/// Holds one cache-key prefix constant, nested under Cache.
/// </summary>
public class Fields
{
    public class Cache
    {
        public const string ONGOING_MESSAGE = "ongoing_message_";
    }
}
