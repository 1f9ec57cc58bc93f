/// <summary>
/// Names the other games that can be listed, one entry per game.
/// </summary>
public enum MoreGames
{
    WorldVacation,
    ChefClub,
    ShopkinsRun,
    ShoppieDash,
    ShopkinsWorld,
    ShoppieStyle
}
