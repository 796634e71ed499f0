/// <summary>
/// Date and time as six separate ints, with no validation or time zone.
/// </summary>
public struct ServerTime
{
    public int day;
    public int month;
    public int year;
    public int hours;
    public int minutes;
    public int seconds;
}
