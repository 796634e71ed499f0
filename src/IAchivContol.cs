/// <summary>
/// Reports an achievement, with an overload that also passes incremental points.
/// </summary>
public interface IAchivContol
{
     void GetAchiv(AchievementData achiv);

     void GetAchiv(AchievementData achiv, int incremental_points);
}
