/// <summary>
/// What the two low bits of a content id say it is: 1 an album, 2 a topic (playlist).
/// </summary>
public static class PS_PlayListDemo
{
    public const long TYPEID_IS_ALBUM = 1;
    public const long TYPEID_IS_TOPIC = 2;
}
