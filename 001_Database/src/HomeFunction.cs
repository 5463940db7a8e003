/// <summary>
/// Home functions of the home tables. No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum HomeFunction
{
    Land,
    Plants,
    Breed,
    BreedFood,
}
